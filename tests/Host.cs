using System;
using System.Net;
using System.Net.Http;
using System.Text;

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

		public static string Text(HttpResponseMessage response)
		{
			return response.Content.ReadAsStringAsync().Result.TrimStart('\uFEFF');
		}
	}
}
