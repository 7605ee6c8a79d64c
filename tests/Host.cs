using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace Tests
{
	/// <summary>
	/// Requests to the host that start.sh serves (PORT, default 8080).
	/// </summary>
	public static class Host
	{
		public static readonly string BaseUrl = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080") + "/";

		public static HttpResponseMessage Send(HttpMethod method, string path, string body = null, string contentType = null, params string[] headers)
		{
			using (var handler = new HttpClientHandler { UseCookies = false, AutomaticDecompression = DecompressionMethods.None })
			using (var client = new HttpClient(handler))
			{
				var request = new HttpRequestMessage(method, BaseUrl + path);
				if (body != null)
					request.Content = new StringContent(body, Encoding.UTF8, contentType ?? "application/x-www-form-urlencoded");
				for (int i = 0; i + 1 < headers.Length; i += 2)
					request.Headers.TryAddWithoutValidation(headers[i], headers[i + 1]);
				HttpResponseMessage response = client.SendAsync(request).Result;
				response.Content.LoadIntoBufferAsync().Wait();
				return response;
			}
		}

		public static string Get(string path, params string[] headers)
		{
			return Text(Send(HttpMethod.Get, path, null, null, headers));
		}

		/// <summary>
		/// The value of the named cookie that the answer sets, or null.
		/// </summary>
		public static string Cookie(HttpResponseMessage response, string name)
		{
			System.Collections.Generic.IEnumerable<string> cookies;
			if (!response.Headers.TryGetValues("Set-Cookie", out cookies))
				return null;
			foreach (string cookie in cookies)
				if (cookie.StartsWith(name + "="))
					return cookie.Substring(name.Length + 1, cookie.IndexOf(';') - name.Length - 1);
			return null;
		}

		/// <summary>
		/// What read gives once it holds expected, or after 10 seconds the last reading: for work the host does in the background.
		/// </summary>
		public static string WaitFor(Func<string> read, string expected)
		{
			Stopwatch watch = Stopwatch.StartNew();
			string text = read();
			while (!text.Contains(expected) && watch.ElapsedMilliseconds < 10000)
			{
				Thread.Sleep(200);
				text = read();
			}
			return text;
		}

		/// <summary>
		/// The host's log, run/requests.log with its lines ending in "\n", once it holds expected.
		/// </summary>
		public static string Log(string expected)
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../run/requests.log");
			return WaitFor(() => File.Exists(path) ? File.ReadAllText(path).Replace("\r\n", "\n") : "", expected);
		}

		public static string Text(HttpResponseMessage response)
		{
			return response.Content.ReadAsStringAsync().Result.TrimStart('\uFEFF');
		}
	}
}
