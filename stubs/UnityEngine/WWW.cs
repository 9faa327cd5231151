// Stand-in for the Unity engine: WWW reads local files and loopback HTTP; other hosts are unreachable here.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient Client = new HttpClient();
		readonly Task task_;
		byte[] bytes_ = new byte[0];
		string error_;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, byte[] postData)
		{
			if (!url.StartsWith("http://") && !url.StartsWith("https://"))
				try
				{
					string path = Uri.UnescapeDataString(url.StartsWith("file://") ? url.Substring(7) : url);
					bytes_ = File.ReadAllBytes(path.Length > 2 && path[0] == '/' && path[2] == ':' ? path.Substring(1) : path);
				}
				catch (Exception e)
				{
					error_ = e.Message;
				}
			else if (!new Uri(url).IsLoopback)
				error_ = "Cannot resolve destination host";
			else
				task_ = Fetch(url, postData);
		}

		async Task Fetch(string url, byte[] postData)
		{
			try
			{
				ByteArrayContent content = postData == null ? null : new ByteArrayContent(postData) { Headers = { ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded") } };
				using HttpResponseMessage response = content != null ? await Client.PostAsync(url, content) : await Client.GetAsync(url);
				bytes_ = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode)
					error_ = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error_ = e.Message;
			}
		}

		public bool isDone => task_ == null || task_.IsCompleted;
		public byte[] bytes => isDone ? bytes_ : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public string error => isDone ? error_ : null;

		public void Dispose()
		{
		}
	}
}
