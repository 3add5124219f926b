/*
 * A component that polls for internet access by pinging a fixed address. Start begins a test, and
 * Update watches the pending ping for up to two seconds and records the outcome in
 * bInternetIsAvailable. While no connection is recorded and no ping is pending, Update starts a
 * new test every frame. ConnectBeforeDisplay runs a coroutine that restarts the test, waits until
 * Update clears the ping, and then calls one of two callbacks. HasConnection and CheckConnection
 * instead make blocking web requests.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Collections;

namespace RALRENOR.Framework {
	public class CInternetConnectionTester : MonoBehaviour {
		private Ping ping;
		private float pingStartTime;
		
		private const bool allowCarrierDataNetwork = false;
		public static string pingAddress = "8.8.8.8"; // Google Public DNS server
		public static string webCheckURL = "http://www.google.com";
		private const float waitingTime = 2.0f;
		
		public bool bInternetIsAvailable = false;
		public bool bAttemptingConnection = false;
		
		public delegate void InternetConnectedDelegate();
		
		public void Start(){
			StartInternetPingTest();
		}
		
		public void StartInternetPingTest () {
			bInternetIsAvailable = false;
			bool bRechabilityOK;
			// Only a LAN connection passes outright. Carrier data follows allowCarrierDataNetwork,
			// which is false. Any other state fails without sending a ping.
			switch (Application.internetReachability) {
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					bRechabilityOK = true;
					break;
					
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					#pragma warning disable
					bRechabilityOK = allowCarrierDataNetwork;
					#pragma warning restore
					break;
				default:
					bRechabilityOK = false;
					break;
			}
			
			if (!bRechabilityOK)
			{
				InternetIsNotAvailable();
			}
			else
			{
				ping = new Ping(pingAddress);
				pingStartTime = Time.time;
			}
		}
		
		public void Update () {
			if (ping != null) 
			{
				bool stopCheck = true;
				// A completed ping counts as available only with a round-trip time; a failed one
				// (time -1) is treated as no answer and runs out the wait.
				if (ping.isDone && ping.time >= 0) 
				{
					InternetAvailable();
				}
				else if ((Time.time - pingStartTime) < waitingTime)
				{
					stopCheck = false;
				}
				else
				{
					InternetIsNotAvailable();
				}
				// Clearing ping ends the current test; the wait loop in AttemptInternetReconnect
				// depends on this.
				if (stopCheck) 
				{
					ping = null;
				}
			} 
			else if (!bInternetIsAvailable) 
			{
				StartInternetPingTest();
			}
		}
		
		private void InternetIsNotAvailable(){
			Debug.Log("No Internet");
			bInternetIsAvailable = false;
		}
		
		private void InternetAvailable(){
			Debug.Log("Internet is available!");
			bInternetIsAvailable = true;
		}
		
		public void ConnectBeforeDisplay(InternetConnectedDelegate noInternetFunc, InternetConnectedDelegate connectedFunc)
		{
			// The flag stops a second coroutine from starting while one is waiting; such a request
			// is dropped, not queued, so its callbacks never run.
			if ( !bAttemptingConnection )
			{
				StartCoroutine (AttemptInternetReconnect (noInternetFunc, connectedFunc));
			}
		}
		
		public System.Collections.IEnumerator AttemptInternetReconnect( InternetConnectedDelegate noInternetFunc, InternetConnectedDelegate connectedFunc){
			
			bAttemptingConnection = true;
			
			StartInternetPingTest();
			
			while( ping != null){
				yield return null;
			}
			
			bAttemptingConnection = false;
			
			if ( bInternetIsAvailable ) {
				if (connectedFunc != null)
					connectedFunc();
			} else {
				if (noInternetFunc != null)
					noInternetFunc();
			}
		}
		
		/// <summary>
		/// Blocks the caller until the request completes or fails; any exception, including a
		/// failed lookup, returns false.
		/// </summary>
		public static bool HasConnection()
		{
			try
			{
				using (var client = new WebClient())
				{
					using (var stream = client.OpenRead(webCheckURL))
					{
						return true;
					}
				}
			}
			catch
			{
				return false;
			}
		}
		
		/// <summary>
		/// Only an HTTP 200 response counts; failures thrown by GetResponse, such as timeouts, also
		/// return false.
		/// </summary>
		private bool CheckConnection(string URL)
		{
			try {
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
				request.Timeout = 5000; // set the timeout to 5 seconds to keep the user from waiting too long for the page to load
				request.Credentials = CredentialCache.DefaultNetworkCredentials;
				
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				
				// Request was successful if status code equals 200 (OK)
				if (response.StatusCode == HttpStatusCode.OK)
				{
					return true;
				}
				else
				{
					return false;
				}
		    }
		    catch (System.Exception x) {
				// occurs if internet is down, connection is dropped, or timeout
		    	return false;
			}
		}
	}
}
