// Stand-in of the engine's WWW: a plain HTTP GET, done before the constructor returns.
using System;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW
	{
		public WWW(string url)
		{
			try
			{
				using (HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
				{
					HttpResponseMessage response = http.GetAsync(url).Result;
					text = response.Content.ReadAsStringAsync().Result;
					if (!response.IsSuccessStatusCode)
					{
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error = (e.InnerException ?? e).Message;
			}
		}

		public string text { get; } = "";

		public string error { get; }

		public bool isDone
		{
			get { return true; }
		}
	}
}
