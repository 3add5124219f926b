using UnityEngine;
using System;
using System.Collections.Generic;

namespace RALRENOR.Framework
{
	/// <summary>
	/// Sends events to DeltaDNA through the SDK's shared singleton instance.
	/// </summary>
	public class DeltaDNAAnalyticReportingService : IAnalyticReportingService
	{
		//this key is on the accounts/settings/collection tab of the deltaDNA website
		private string m_deltaDNAApKey = "YOUR_DELTADNA_ENVIRONMENT_KEY";
		
		//urls of the collection and engagement endpoints, again from the collection tab of the deltaDNA dashboard
		private string deltaDNACollectURL = "http://collect.analytics.example/collect/api";
		private string deltaDNAEngageURL = "http://engage.analytics.example";
		
		/// <summary>
		/// The debugMode argument is ignored and SDK debug mode is always switched on here.
		/// </summary>
		public void InitService( bool debugMode )
		{
			Debug.Log( "[RALRENOR]:"+ this.GetType() +"->InitService()" );
			
			//SDK needs to be single instance always
			DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.Settings.DebugMode = true;
			DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.ClientVersion = "1.0.0";
			// Uses an SDK-generated user id instead of an account id.
			DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.StartSDK(
				m_deltaDNAApKey, 
				deltaDNACollectURL, 
				deltaDNAEngageURL, 
				DeltaDNA.DDNA.AUTO_GENERATED_USER_ID);
		}
		
		public void ReportEvent(string eventName, Dictionary<string, object> eventJson)
		{
			// Exceptions from the SDK are logged and swallowed, so a failing event never reaches
			// the other services or the caller.
			try
			{
				DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.RecordEvent(eventName, eventJson);
			}
			catch( Exception ex )
			{
				Debug.Log("DeltaDNA Exception:  "+ex.Message);
			}
		}
	}
}
