// Stand-in for the Facebook SDK (Facebook.Unity). It answers as a device with no Facebook account and no
// network: Init completes at once, nobody is logged in, there is no access token, and login, graph and token
// refresh requests fail through the callback given, with an error.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAccessTokenRefreshResult : IResult
	{
	}

	class FailedResult : ILoginResult, IGraphResult, IAccessTokenRefreshResult
	{
		public string Error { get { return "No network connection"; } }
		public bool Cancelled { get { return false; } }
		public string RawResult { get { return ""; } }
		public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
	}

	public class AccessToken
	{
		/// <summary>None: nobody has logged in.</summary>
		public static AccessToken CurrentAccessToken { get; private set; }

		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null) callback(new FailedResult());
		}

		public static void LogOut()
		{
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			if (callback != null) callback(new FailedResult());
		}

		public static class Mobile
		{
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
			{
				if (callback != null) callback(new FailedResult());
			}
		}
	}
}
