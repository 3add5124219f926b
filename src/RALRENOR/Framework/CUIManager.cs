using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RALRENOR.Framework
{
	/// <summary>
	/// Keeps a back-navigation stack of the screens entered through its button handlers.
	/// </summary>
	public class CUIManager : MonoBehaviour
	{
		public GameObject m_Panel_HUD;
		public CMenuScreenNames m_MenuScenes = new CMenuScreenNames();
		
		private Stack<CNavigation> m_History;
		
		public GameObject[] m_Off; //Don't show on load.
		public GameObject[] m_On; //Show on startup.
		
		// Use this for initialization
		void Start()
		{
			// The stack is created in Start, so navigation calls made before Start have no stack.
			m_History = new Stack<CNavigation>();

			// m_Off is applied before m_On, so an object listed in both ends up active.
			InitPanelConfig();

			// The HUD is turned on after the panel setup, so it stays visible even if it is listed
			// in m_Off.
			if (m_Panel_HUD != null) {m_Panel_HUD.SetActive (true);}
		}
		
		//Handy debug function to turn on/off a specific UI panel.
		private void InitPanelConfig()
		{
			if (m_Off != null)
			{
				for (int i = 0; i < m_Off.Length; i++)
				{
					if (m_Off[i] != null) m_Off[i].SetActive(false);
				}
			}
			
			if (m_On != null)
			{
				for (int i = 0; i < m_On.Length; i++)
				{
					if (m_On[i] != null) m_On[i].SetActive(true);
				}
			}
		}
		
		// Update is called once per frame
		void Update()
		{
		}
	
		/// <summary>
		/// pObj takes priority. When it is null, the EventSystem's currently selected object is
		/// used.
		/// </summary>
		private void ButtonNavigation(string buttonId, GameObject pObj)
		{
			//shouldn't be this case most of the time. 
			GameObject currentObj = EventSystem.current.currentSelectedGameObject;
			
			if(pObj)
			{
				currentObj = pObj;
			}
			
			if(currentObj == null)
			{
				currentObj = EventSystem.current.currentSelectedGameObject;
			}
		
			if(currentObj)
			{
				CNavigation nav = currentObj.GetComponent<CNavigation>();
				
				if(nav)
				{
					// The entry is pushed before Selected runs, so UIBack can return to this
					// screen even if Selected changes the selection.
					m_History.Push(nav);
					
					nav.Selected();
				}
				else
				{
					Debug.Log(buttonId + " - Selected, but has no CNavigation Component!");
				}
			}
			else
			{
				Debug.Log(buttonId + " - does not seem to be attached/connected to a UI GameObject!");
			}
		}
		
		//this one's clicked, but is refering to an inidivdual button for logging purposes!
		public void OnClicked(GameObject pObj)
		{
			Debug.Log("Clicked");
			ButtonNavigation("OnClick", pObj);
		}
		
		public void UIStartGame()
		{
			Debug.Log("Clicked - StartGame");
			ButtonNavigation("StartGame", null);
		}
		
		public void UIOptions()
		{
			Debug.Log(System.DateTime.Now + " -> Clicked - Options");
			ButtonNavigation("Options", null);
		}
		
		public void UICredits()
		{
			Debug.Log("Clicked - Credits");
			ButtonNavigation("Credits", null);
		}
		
		//relevant to the start button only.
		public void ClearHistory()
		{
			// This empties the back stack so Back cannot return past this point.
			m_History.Clear();
		}
		
		public void UIBack()
		{
			if(m_History.Count > 0)
			{
				CNavigation navObj = m_History.Pop();
			
				// A popped entry whose object has since been destroyed fails this Unity null test
				// and is only logged.
				if(navObj)
				{
					navObj.BackTo();
				}
				else
				{
					Debug.Log("UI BACKBUTTON - Selected, but has no CNavigation Component!");
				}
			}
			else
			{
				Debug.Log("UI HISTORY STACK is EMPTY");
			}
		}

		public void UIPause(GameObject pObj)
		{
			Debug.Log("Clicked - Pause");
			ButtonNavigation("Pause", pObj);
		}
	}
}
