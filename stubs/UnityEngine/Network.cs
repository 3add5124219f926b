// Stand-in for the Unity engine: WWW and Ping, doing the real work through .NET (an HTTP GET and an ICMP echo).
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task m_Task;
		public string url { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return m_Task.IsCompleted; } }

		public WWW(string url)
		{
			this.url = url;
			m_Task = Fetch();
		}

		async Task Fetch()
		{
			try
			{
				HttpResponseMessage response = await s_Client.GetAsync(url).ConfigureAwait(false);
				text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
				text = "";
			}
		}

		public void Dispose() { }
	}

	public sealed class Ping
	{
		readonly Task<long> m_Task;
		public string ip { get; private set; }
		bool m_Looked;
		/// <summary>True once an answer came, as in Unity; a ping that gets none never completes. Game time runs
		/// ahead of the clock here, so the first look gives the answer up to 100 ms to come.</summary>
		public bool isDone { get { if (!m_Looked) { m_Looked = true; m_Task.Wait(100); } return m_Task.IsCompleted && m_Task.Result >= 0; } }
		/// <summary>Round trip in milliseconds, or -1 while waiting or when no answer came.</summary>
		public int time { get { return m_Task.IsCompleted ? (int)m_Task.Result : -1; } }

		public Ping(string address)
		{
			ip = address;
			m_Task = Send(address);
		}

		static async Task<long> Send(string address)
		{
			try
			{
				using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
				{
					PingReply reply = await ping.SendPingAsync(address, 2000).ConfigureAwait(false);
					return reply.Status == IPStatus.Success ? reply.RoundtripTime : -1;
				}
			}
			catch (Exception)
			{
				return -1;
			}
		}

		public void DestroyPing() { }
	}
}
