/*
 * Builds analytics events from gameplay calls and sends each one to a list of reporting services.
 * Start registers a DeltaDNA service and an AppsFlyer service, then initializes each one with the
 * logging flag. Gameplay methods such as AmmoFired or LevelCompleted start from GameplayEvent,
 * which stamps the current chapter and level. Each then adds its own Param keys and hands the
 * builder to RecordEvent. RecordEvent can print every key/value pair to the console, and then
 * passes the event name and the builder's dictionary to each service in registration order.
 */
using UnityEngine;
using System.Collections.Generic;
using RALRENOR.App;

namespace RALRENOR.Framework
{
	public static class EventBuilderExtensions
	{
		/// <summary>
		/// Uses the enum member's name as the key, so Param.ammoType becomes "ammoType". Returning
		/// the builder keeps the chained AddParam calls working.
		/// </summary>
		public static DeltaDNA.EventBuilder AddParam(this DeltaDNA.EventBuilder builder, 
		                      CAnalytics.Param param, object value)
		{
			return builder.AddParam(param.ToString(),value); 
		}
	}
	
	public class CAnalytics : MonoBehaviour
	{	// Uses: https://uk.deltadna.com/sdk/howTo/unityPluginIntegration/
		
		/// <summary>
		/// Events are reported under these member names through ToString, so renaming a member
		/// changes the event name that every service receives.
		/// </summary>
		public enum Event
		{
			ammoFired,
			zombieKilled,
			levelCompleted,
			levelLost,
			transaction
		}
		
		/// <summary>
		/// These member names become the parameter keys, so renaming one changes the key sent to
		/// the services.
		/// </summary>
		public enum Param
		{
			chapter,
			level,
			ammoType,
			zombieType,
			deathBy,
			score,
			stars,
			bulletsRemaining,
			withPowerups
		}
		
		/// <summary>
		/// Passed to each service's InitService and also decides whether RecordEvent prints the
		/// event to the console.
		/// </summary>
		private bool m_LogEvents;
		/// <summary>
		/// Services receive events in the order they are added in Start.
		/// </summary>
		private List<IAnalyticReportingService> m_activeAnalyticServiceList = new List<IAnalyticReportingService>();
		
		void Start()
		{
			m_activeAnalyticServiceList.Add(new DeltaDNAAnalyticReportingService());
			m_activeAnalyticServiceList.Add(new AppsFlyerAnalyticReportingService());
			
			if(m_activeAnalyticServiceList.Count > 0)
			{
				foreach( IAnalyticReportingService service in m_activeAnalyticServiceList)
				{
					service.InitService(m_LogEvents);
				}
			}
		}
		
		/// <summary>
		/// The name and parameters are read from eventType and the builder, so the builder must be
		/// fully populated before this call.
		/// </summary>
		void RecordEvent(Event eventType, DeltaDNA.EventBuilder eventParams)
		{
			string eventName = eventType.ToString();
			
			if ( m_LogEvents )
			{
				// Optional to debug analytics
				string result = "CAnalytics::RecordEvent -> "+eventName+"\n";
	            foreach (KeyValuePair<string, object> kvp in eventParams.ToDictionary())
	            {
	                result += "     ( "+kvp.Key+" = "+kvp.Value+" )\n";
	            }
				Debug.Log (result);
			}
			
			if(m_activeAnalyticServiceList.Count > 0)
			{
				foreach( IAnalyticReportingService service in m_activeAnalyticServiceList)
				{
					// ToDictionary is called inside the loop, once for each service.
					service.ReportEvent(eventType.ToString(), eventParams.ToDictionary());
				}
			}
		}
		
		/// <summary>
		/// Reads the static indices at call time, so an event raised after a level change reports
		/// the new chapter and level.
		/// </summary>
		DeltaDNA.EventBuilder GameplayEvent()
		{
			// General event for tracking usage of ammos and killing zombies
			int chapterIndex = CLevelLoader.s_currentChapterIndex;
			int levelIndex = CLevelLoader.s_currentLevelIndex;
			return new DeltaDNA.EventBuilder()
				.AddParam(Param.chapter, chapterIndex)
				.AddParam(Param.level, levelIndex);
		}
		
		public void AmmoFired(CAmmo ammo)
		{
			DeltaDNA.EventBuilder eventParams = GameplayEvent()
				.AddParam(Param.ammoType, ammo.name);
			
			RecordEvent (Event.ammoFired, eventParams);
		}
		
		/// <summary>
		/// The projectile overload records deathBy as PROJECTILE along with the ammo's object name.
		/// </summary>
		public void ZombieKilled(string zombie, CAmmo ammo)
		{
			DeltaDNA.EventBuilder eventParams = GameplayEvent()
				.AddParam(Param.zombieType, zombie)
				.AddParam(Param.deathBy, CZombieController.DeathBy.PROJECTILE.ToString())
				.AddParam(Param.ammoType, ammo.name);
			
			RecordEvent (Event.zombieKilled, eventParams);
		}
		
		/// <summary>
		/// The overload without ammo records ammoType as "N/A", so both overloads send the same
		/// three keys.
		/// </summary>
		public void ZombieKilled(string zombie, CZombieController.DeathBy deathBy)
		{
			DeltaDNA.EventBuilder eventParams = GameplayEvent()
				.AddParam(Param.zombieType, zombie)
				.AddParam(Param.ammoType, "N/A")
				.AddParam(Param.deathBy, deathBy.ToString());
			
			RecordEvent (Event.zombieKilled, eventParams);
		}
		
		
		public void LevelCompleted(int score, int stars, int bulletsRemaining, bool withPowerups)
		{
			DeltaDNA.EventBuilder eventParams = GameplayEvent()
				.AddParam(Param.score, score)
				.AddParam(Param.stars, stars)
				.AddParam(Param.bulletsRemaining, bulletsRemaining)
				.AddParam(Param.withPowerups, withPowerups);
			
			RecordEvent (Event.levelCompleted, eventParams);
		}
		
		public void LevelLost(bool withPowerups)
		{
			DeltaDNA.EventBuilder eventParams = GameplayEvent()
				.AddParam(Param.withPowerups, withPowerups);
			
			RecordEvent (Event.levelLost, eventParams);
		}
		
		/// <summary>
		/// Uses plain string keys with a transactionType fixed to "PURCHASE". The spent side is a
		/// real-currency product and the received side is a virtual-currency product.
		/// transactionReceipt is added even when it is left at its null default.
		/// </summary>
		DeltaDNA.EventBuilder BuyVirtualCurrency(string transactionName, 
		                                    string realCurrencyType, int realCurrencyAmount, 
		                                    string virtualCurrencyName, string virtualCurrencyType, int virtualCurrencyAmount,
		                                    string transactionReceipt = null)
		{
			// https://s3.amazonaws.com/docs.deltadna.com/Unity/MethodsWeeds2/4.0.0.Build/html/index.html
			return new DeltaDNA.EventBuilder()
				.AddParam("transactionType", "PURCHASE")
				.AddParam("transactionName", transactionName)
				.AddParam("productsSpent", new DeltaDNA.ProductBuilder()
					.AddRealCurrency(realCurrencyType, realCurrencyAmount))
				.AddParam("productsReceived", new DeltaDNA.ProductBuilder()
					.AddVirtualCurrency(virtualCurrencyName, virtualCurrencyType, virtualCurrencyAmount))
				.AddParam("transactionReceipt", transactionReceipt);
		}
		
		/// <summary>
		/// Reports the purchase under Event.transaction, the only event in this class that does not
		/// carry chapter and level.
		/// </summary>
		public void Purchase(string transactionName, 
		                     string realCurrencyType, int realCurrencyAmount, 
		                     string virtualCurrencyName, string virtualCurrencyType, int virtualCurrencyAmount,
		                     	string transactionReceipt = null)
		{
			// event built by 'Engage' tool on the dashboard for tracking all sorts of transaction types
			DeltaDNA.EventBuilder eventParams = BuyVirtualCurrency(transactionName, 
			                                                       realCurrencyType, realCurrencyAmount, 
			                                                       virtualCurrencyName, virtualCurrencyType, virtualCurrencyAmount,
			                                                       	transactionReceipt);
			
			RecordEvent (Event.transaction, eventParams);
		}
	}
}
