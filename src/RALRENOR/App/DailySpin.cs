/*
 * Runs a prize wheel. Spin kicks the spinner and releases the head, Update brakes both as they
 * slow down, and once both rigidbodies sleep YouWin shows a popup with the slot that HeadInSlot
 * reports.
 */
using RALRENOR.Framework;
using UnityEngine;

namespace RALRENOR.App
{
	public class DailySpin : MonoBehaviour
	{
		public GameObject popupPrefab;
		public Rigidbody spinnerBody;
		public Rigidbody headBody;

		private GameObject pegs;
		
		private bool spinning;
		
		private float	SpinSpeed = 150.0f;

		void Start()
		{
			// Changes gravity for the whole scene, not just the wheel.
			Physics.gravity = new Vector3 (0, -20.0f, 0);
			spinnerBody.sleepAngularVelocity = spinnerBody.sleepVelocity = 0.25f;
			// The head stays kinematic until Spin releases it.
			headBody.isKinematic = true;
			headBody.sleepVelocity = headBody.sleepAngularVelocity = 0.25f;
			pegs = GameObject.Find("Pegs");
			pegs.SetActive(false);
		}
		
		void Update()
		{
			if(spinning)
			{
				// Once a body is below its sleep threshold, each frame removes a tenth of its spin
				// so it settles and can fall asleep; the pegs appear at that point.
				if(spinnerBody.angularVelocity.z < spinnerBody.sleepAngularVelocity)
				{
					spinnerBody.angularVelocity = Vector3.Lerp(spinnerBody.angularVelocity, Vector3.zero, 0.1f);
					pegs.SetActive(true);
				}
				
				if(headBody.angularVelocity.z < headBody.sleepAngularVelocity)
				{
					headBody.angularVelocity = Vector3.Lerp(headBody.angularVelocity, Vector3.zero, 0.1f);
				}
				
				if(headBody.IsSleeping() && spinnerBody.IsSleeping())
				{
					// spinning is cleared first so that YouWin runs only once per spin.
					spinning = false;
					
					YouWin();
				}
			}
		}
		
		public void Spin()
		{
			spinning = true;
			
			spinnerBody.WakeUp();
			spinnerBody.AddTorque(new Vector3(0, 0, SpinSpeed), ForceMode.Impulse);
			
			headBody.isKinematic = false;
			headBody.WakeUp();
		
			// turn off gravity on the socket
			spinnerBody.constantForce.enabled = false;

			// Hides the drop button once the wheel has been spun.
			GameObject.Find("DropButton").SetActive(false);
		}
		
		void YouWin()
		{
			HeadInSlot headInSlot = headBody.GetComponent<HeadInSlot>();
			
			Debug.Log("Winning Slot: " + headInSlot.winningSlot);

			GameObject popup = Instantiate(popupPrefab) as GameObject;
			CPopup p = popup.GetComponent<CPopup>();
			p.transform.SetParent(GameObject.Find("Canvas").transform);
			
			p.GetTextFieldByID("body").text = "WINNING SLOT IS... " + headInSlot.winningSlot;
		}
	}
}
