// Stand-in for the Java.Lang, Java.IO and Java.Net members the app calls (URL does a real HTTP GET).
using System;
using System.IO;
using System.Net.Http;

namespace Java.Lang
{
	public class Object { }
}

namespace Java.Net
{
	public class URL : Java.Lang.Object
	{
		static readonly HttpClient client = new HttpClient();
		readonly string url;
		public URL(string spec) { url = spec; new Uri(spec); }
		public URLConnection OpenConnection() { return new URLConnection(url); }
		internal static byte[] Get(string url)
		{
			Android.Host.UiThread.Busy(1);
			try
			{
				return Fetch(url);
			}
			finally { Android.Host.UiThread.Busy(-1); }
		}

		static byte[] Fetch(string url)
		{
			using (var resp = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
			{
				resp.EnsureSuccessStatusCode();
				var ms = new MemoryStream();
				resp.Content.ReadAsStream().CopyTo(ms);
				return ms.ToArray();
			}
		}
	}

	public class URLConnection : Java.Lang.Object
	{
		readonly string url;
		internal URLConnection(string url) { this.url = url; }
		/// <summary>
		/// Each read of this property sends a new request and buffers the whole body before
		/// returning it.
		/// </summary>
		public Stream InputStream { get { return new MemoryStream(URL.Get(url)); } }
	}
}
