// Stand-in for the Lift back-end library's cloud save: the game's server is not here, so every request fails
// through its callback as it does without a signed-in session.
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

namespace Lift
{
	/// <summary>
	/// The cloud copy of a save slot on the game's server, which needs a signed-in session. The
	/// sources hold no server for it, so every request ends in its callback as it does without a
	/// session: failed, on the frame after it was made.
	/// </summary>
	public static class LoadSaveCloud
	{
		public enum ErrorCode
		{
			SessionNotActive
		}

		public class LoadResult
		{
			public bool Success;
			public bool DataMatchedHash;
			/// <summary>
			/// Base64 of the saved bytes.
			/// </summary>
			public string Data;
			public string ErrorMessage;
		}

		public class SaveResult
		{
			public bool Success;
			public ErrorCode ErrorCode;
		}

		private const string NoSession = "Session not active";

		public static IEnumerator Load(string key, string hash, Action<LoadResult> callback)
		{
			yield return null;
			callback(new LoadResult { ErrorMessage = NoSession });
		}

		public static IEnumerator Save(string key, string data, string version, Action<SaveResult> callback)
		{
			yield return null;
			SaveBlocking(key, data, version, callback);
		}

		public static void SaveBlocking(string key, string data, string version, Action<SaveResult> callback)
		{
			callback(new SaveResult { ErrorCode = ErrorCode.SessionNotActive });
		}

		public static string CalculateSHA256Hash(byte[] data)
		{
			using (SHA256 sha = SHA256.Create())
			{
				StringBuilder hash = new StringBuilder();
				foreach (byte b in sha.ComputeHash(data))
				{
					hash.Append(b.ToString("x2"));
				}
				return hash.ToString();
			}
		}
	}
}
