// Stand-in for UnityEngine.WWW: a real HTTP request through System.Net.Http (GET, or POST with data and headers),
// running in the background; isDone, text and error report it. Images are not decoded: texture is a blank
// placeholder.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		/// <summary>
		/// A fixed 20-second limit, which Unity's WWW does not impose; a request that runs over
		/// ends canceled, and error reads "Request timeout".
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task<byte[]> request;
		string failure;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			request = Fetch(url, postData, headers);
		}

		async Task<byte[]> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
				message.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (var h in headers)
					if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value))
						message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
			using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false))
			{
				if (!response.IsSuccessStatusCode)
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
			}
		}

		public bool isDone { get { return request.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }

		public string error
		{
			get
			{
				if (!isDone)
					return null;
				return request.IsFaulted ? request.Exception.GetBaseException().Message : request.IsCanceled ? "Request timeout" : failure;
			}
		}

		public string text { get { return isDone && request.Status == TaskStatus.RanToCompletion ? Encoding.UTF8.GetString(request.Result) : ""; } }
		public Texture2D texture { get { return new Texture2D(8, 8); } }
	}
}
