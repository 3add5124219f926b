// Stand-in for the deltaDNA SDK's DDNA: records analytics events locally and logs them, sending nothing; only the members the game calls.
//
// Reached as DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance. Read-back for tests: RecordedEvents, in the
// order RecordEvent was called, plus HasStarted, UserID and the other values StartSDK was given.

using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace DeltaDNA
{
	public class DDNA
	{
		/// <summary>
		/// Passed to StartSDK as the user id to have one made up.
		/// </summary>
		public const string AUTO_GENERATED_USER_ID = null;

		readonly Settings m_settings = new Settings();

		/// <summary>
		/// Read-back for tests: every event given to RecordEvent, with the dictionary it was given.
		/// </summary>
		public readonly List<(string name, Dictionary<string, object> parameters)> RecordedEvents = new List<(string name, Dictionary<string, object> parameters)>();

		public Settings Settings { get { return m_settings; } }

		public string ClientVersion { get; set; }

		public bool HasStarted { get; private set; }

		public string EnvironmentKey { get; private set; }

		public string CollectURL { get; private set; }

		public string EngageURL { get; private set; }

		public string UserID { get; private set; }

		/// <summary>
		/// Stores the values given; a null or empty userID is replaced by a new GUID string.
		/// </summary>
		public void StartSDK(string envKey, string collectURL, string engageURL, string userID)
		{
			EnvironmentKey = envKey;
			CollectURL = collectURL;
			EngageURL = engageURL;
			UserID = string.IsNullOrEmpty(userID) ? Guid.NewGuid().ToString() : userID;
			HasStarted = true;
			Debug.Log("[DDNA stand-in] StartSDK user " + UserID + ", client version " + ClientVersion + ", debug " + m_settings.DebugMode);
		}

		/// <summary>
		/// Kept in RecordedEvents and logged, started or not.
		/// </summary>
		public void RecordEvent(string eventName, Dictionary<string, object> eventParams)
		{
			RecordedEvents.Add((eventName, eventParams));
			Debug.Log("[DDNA stand-in] RecordEvent " + eventName + " " + Describe(eventParams) + (HasStarted ? string.Empty : " (SDK not started)"));
		}

		static string Describe(Dictionary<string, object> eventParams)
		{
			if (eventParams == null)
			{
				return "null";
			}

			try
			{
				return JsonSerializer.Serialize(eventParams);
			}
			catch (Exception)
			{
				List<string> parts = new List<string>();
				foreach (KeyValuePair<string, object> entry in eventParams)
				{
					parts.Add(entry.Key + "=" + entry.Value);
				}
				return "{" + string.Join(", ", parts) + "}";
			}
		}
	}
}
