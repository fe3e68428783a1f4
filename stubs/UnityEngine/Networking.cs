// Stand-in for UnityEngine's WWW and WWWForm (and the UnityEngine.Networking namespace, which the
// project only names in a using): plain .NET, written from this project's callers. Files are read from
// disk; http(s) goes through HttpClient (which honours http_proxy) in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();
		public void AddField (string name, string value) => fields.Add (new KeyValuePair<string, string> (name, value));
		public void AddField (string name, int value) => AddField (name, value.ToString ());
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		// 代理取每次请求时的 http_proxy 设置（HttpClient.DefaultProxy 每个进程只读一次）；设置变了就换一个客户端
		static HttpClient client;
		static string clientProxy;
		static HttpClient clientFor ()
		{
			var proxy = Environment.GetEnvironmentVariable ("http_proxy") ?? Environment.GetEnvironmentVariable ("HTTP_PROXY") ?? "";
			lock (typeof (WWW)) {
				if (client == null || proxy != clientProxy) {
					client = new HttpClient (new HttpClientHandler { UseProxy = proxy != "", Proxy = proxy != "" ? new System.Net.WebProxy (proxy) : null });
					clientProxy = proxy;
				}
				return client;
			}
		}

		readonly ManualResetEventSlim finished = new ManualResetEventSlim ();
		readonly CancellationTokenSource cancel = new CancellationTokenSource ();
		volatile float progressField;
		int pacedFrame = -1;
		byte[] data = new byte[0];

		public string url { get; }
		public string error { get; private set; }
		public byte[] bytes => isDone ? data : new byte[0];
		public string text {
			get {
				var s = Encoding.UTF8.GetString (bytes);
				return s.Length > 0 && s [0] == '\uFEFF' ? s.Substring (1) : s;
			}
		}

		public WWW (string url) : this (url, null) { }
		public WWW (string url, WWWForm form)
		{
			this.url = url;
			if (url.StartsWith ("file://", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted (url) || File.Exists (url)) {
				var path = url.StartsWith ("file://", StringComparison.OrdinalIgnoreCase) ? new Uri (url).LocalPath : url;
				try {
					data = File.ReadAllBytes (path);
				} catch (Exception e) {
					error = "Couldn't open file " + path + ": " + e.Message;
				}
				// A local file is read synchronously in the constructor, so the request is already
				// done when construction returns, whereas Unity loads file URLs in the background
				// too.
				progressField = 1;
				finished.Set ();
				return;
			}
			var address = url.Contains ("://") ? url : "http://" + url;
			Task.Run (() => download (address, form));
		}

		async Task download (string address, WWWForm form)
		{
			try {
				var request = new HttpRequestMessage (form == null ? HttpMethod.Get : HttpMethod.Post, address);
				if (form != null)
					request.Content = new FormUrlEncodedContent (form.fields);
				using (var response = await clientFor ().SendAsync (request, HttpCompletionOption.ResponseHeadersRead, cancel.Token)) {
					long? total = response.Content.Headers.ContentLength;
					var buffer = new MemoryStream ();
					using (var stream = await response.Content.ReadAsStreamAsync (cancel.Token)) {
						var chunk = new byte[16384];
						int n;
						while ((n = await stream.ReadAsync (chunk, 0, chunk.Length, cancel.Token)) > 0) {
							buffer.Write (chunk, 0, n);
							if (total > 0)
								progressField = Math.Min (0.99f, buffer.Length / (float)total.Value);
						}
					}
					data = buffer.ToArray ();
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				while (e.InnerException != null)
					e = e.InnerException;
				error = e.Message;
			}
			progressField = 1;
			finished.Set ();
		}

		// 下载未完成时，每帧最多等一帧的真实时间：玩家的时钟不跑到网络前面
		void pace ()
		{
			if (finished.IsSet || pacedFrame == Time.frameCount)
				return;
			pacedFrame = Time.frameCount;
			finished.Wait (TimeSpan.FromSeconds (Player.FrameTime));
		}

		public bool isDone {
			get {
				pace ();
				return finished.IsSet;
			}
		}
		public float progress => isDone ? 1 : progressField;
		public override bool keepWaiting => !isDone;

		public void Dispose () => cancel.Cancel ();
	}
}

namespace UnityEngine.Networking
{
	// 项目只写了 using UnityEngine.Networking，没有用到其中的类型
	internal static class Placeholder { }
}
