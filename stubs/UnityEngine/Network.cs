// Stand-in for the Unity engine: Ping, doing the real work through .NET (an ICMP echo).
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace UnityEngine
{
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

	}
}
