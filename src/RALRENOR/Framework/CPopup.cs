/*
 * Fills a popup's button labels and text fields from inspector specs when it wakes, lets callers
 * look them up by id, and closes the popup, optionally loading a scene. A button click only
 * records its target scene. CloseImmediate later deactivates and may destroy the object, then
 * clears the UI history and loads that scene. CloseWithTransition goes through a CPopupTransition
 * when one is present.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RALRENOR.App;

namespace RALRENOR.Framework
{
	public class CPopup : MonoBehaviour
	{
		[System.Serializable]
		class ButtonSpec
		{
			public string id;
			public Button component;
			public string label;
			public string gotoScene;
		}

		[System.Serializable]
		class TextSpec
		{
			public string id;
			public Text component;
			public string content;
		}

		[SerializeField] private ButtonSpec[] Buttons;
		[SerializeField] private TextSpec[] TextFields;

		private string navigateToScene;
		
		public bool destroyOnDeactivate = true;
		
		void Awake()
		{
			for(int i = 0; i < Buttons.Length; i++)
			{
				ButtonSpec spec = Buttons[i];

				// Apply Button Label
				Text buttonText = spec.component.GetComponentInChildren<Text>();
				if(buttonText != null)
					buttonText.text = spec.label;

				// Add Button OnClick behavior to specific scene
				if(spec.gotoScene != null)
					spec.component.onClick.AddListener(() => 
					{
						// spec is declared inside the loop, so each listener keeps its own
						// button's scene. An unset serialized string is empty rather than null, so
						// the listener stores "", which CloseImmediate ignores.
						this.navigateToScene = spec.gotoScene;
					});
			}

			for(int i = 0; i < TextFields.Length; i++)
			{
				TextSpec spec = TextFields[i];

				spec.component.text = spec.content;
			}
		}
		
		public Button GetButtonByID(string id)
		{
			for(int i = 0; i < Buttons.Length; i++)
			{
				ButtonSpec button = Buttons[i];

				// Linear search in which the first spec with a matching id wins; a miss logs and
				// returns null.
				if(button.id == id)
					return button.component;
			}

			Debug.Log("Could not find button with ID: \"" + id + "\"");

			return null;
		}

		public Text GetTextFieldByID(string id)
		{
			for(int i = 0; i < TextFields.Length; i++)
			{
				TextSpec field = TextFields[i];
				
				if(field.id == id)
					return field.component;
			}
			
			Debug.Log("Could not find text field with ID: \"" + id + "\"");

			return null;
		}
		
		public void CloseWithTransition()
		{
			CPopupTransition transition = GetComponent<CPopupTransition>();
			
			if(transition != null)
			{
				transition.Hide();
			}
			else
			{
				CloseImmediate();
			}
		}
		
		public void CloseImmediate()
		{
			this.gameObject.SetActive(false);
			
			if(destroyOnDeactivate)
				GameObject.Destroy(this.gameObject);
			
			// Destroy is deferred until the end of the frame, so this navigation still runs after
			// destruction is requested.
			if(navigateToScene != null && navigateToScene.Length > 0)
			{
				var UIMgrGO = GameObject.Find("_UIManager");
				var pUIMgr = UIMgrGO.GetComponent<CUIManager>();
				// Requires a scene object named _UIManager; its history is cleared before the new
				// scene loads.
				pUIMgr.ClearHistory();
				CServices.Instance.sceneManager.LoadLevelByName(navigateToScene, true);
			}
		}
	}
}
