// Stand-in for Prime31's GoogleIABManager: the billing events, as the game subscribes them; raised by the GoogleIAB stand-in.

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// Every event is raised by GoogleIAB inside the call that causes it, except the answer to
	/// GoogleIAB.init: that one waits for this manager's next Update, the way the plugin's answer
	/// arrives on a later frame on a device (AndroidPurchaseService.InitService stores its callback
	/// and product ids only after GoogleIAB.init returns). GoogleIAB.init puts this component on a
	/// GameObject of its own, kept across scene loads, when there is none; messages not yet
	/// delivered are dropped if that object is destroyed.
	/// </summary>
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		/// <summary>
		/// (purchase data, signature). Never raised: purchases are verified here, so they go straight
		/// to purchaseSucceededEvent.
		/// </summary>
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		/// <summary>
		/// (message, billing response code).
		/// </summary>
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		static GoogleIABManager s_instance;
		static readonly List<Action> s_pending = new List<Action>();

		/// <summary>
		/// Delivers what was posted before this frame, in order.
		/// </summary>
		void Update()
		{
			if (s_pending.Count == 0)
			{
				return;
			}

			Action[] due = s_pending.ToArray();
			s_pending.Clear();
			foreach (Action message in due)
			{
				message();
			}
		}

		void OnDestroy()
		{
			if (ReferenceEquals(s_instance, this))
			{
				s_instance = null;
				s_pending.Clear();
			}
		}

		/// <summary>
		/// Queues a message for the next Update, creating the manager object when there is none.
		/// </summary>
		internal static void Post(Action message)
		{
			if (s_instance == null)
			{
				GameObject holder = new GameObject("GoogleIABManager");
				DontDestroyOnLoad(holder);
				s_instance = holder.AddComponent<GoogleIABManager>();
			}
			s_pending.Add(message);
		}

		/// <summary>
		/// Drops messages not yet delivered.
		/// </summary>
		internal static void DropPending()
		{
			s_pending.Clear();
		}

		internal static void RaiseBillingSupported()
		{
			Action handler = billingSupportedEvent;
			if (handler != null)
			{
				handler();
			}
		}

		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			Action<List<GooglePurchase>, List<GoogleSkuInfo>> handler = queryInventorySucceededEvent;
			if (handler != null)
			{
				handler(purchases, skus);
			}
		}

		internal static void RaiseQueryInventoryFailed(string error)
		{
			Action<string> handler = queryInventoryFailedEvent;
			if (handler != null)
			{
				handler(error);
			}
		}

		internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
		{
			Action<GooglePurchase> handler = purchaseSucceededEvent;
			if (handler != null)
			{
				handler(purchase);
			}
		}

		internal static void RaisePurchaseFailed(string error, int response)
		{
			Action<string, int> handler = purchaseFailedEvent;
			if (handler != null)
			{
				handler(error, response);
			}
		}

		internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
		{
			Action<GooglePurchase> handler = consumePurchaseSucceededEvent;
			if (handler != null)
			{
				handler(purchase);
			}
		}

		internal static void RaiseConsumePurchaseFailed(string error)
		{
			Action<string> handler = consumePurchaseFailedEvent;
			if (handler != null)
			{
				handler(error);
			}
		}
	}
}
