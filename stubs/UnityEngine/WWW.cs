// Stand-in for the Unity engine (UnityEngine): WWW / WWWForm doing a real HTTP request on a background task
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}

	// A coroutine that yields it waits until the answer is in. Frames are simulated faster than real time,
	// so keepWaiting holds the frame until the request has finished (the request has its own timeout).
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task m_Task;
		volatile bool m_Done;
		string m_Error;
		byte[] m_Bytes = new byte[0];

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			HttpContent content = form == null ? null : new FormUrlEncodedContent(form.fields);
			m_Task = Task.Run(() => Send(url, content));
		}

		async Task Send(string url, HttpContent content)
		{
			try
			{
				using (HttpResponseMessage response = content == null ? await s_Client.GetAsync(url) : await s_Client.PostAsync(url, content))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e is TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message;
				if (string.IsNullOrEmpty(m_Error))
					m_Error = "Cannot connect to destination host";
			}
			finally
			{
				m_Done = true;
			}
		}

		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public string text { get { return m_Done ? System.Text.Encoding.UTF8.GetString(m_Bytes) : ""; } }

		public override bool keepWaiting
		{
			get
			{
				m_Task.Wait();
				return !m_Done;
			}
		}
	}
}
