/*
 * Controls one level button. Init shows the locked view when stars is negative; otherwise it shows
 * the unlocked view with the level number and up to three filled stars. Taps on the unlocked
 * button are passed to the callback given to SetCallback.
 */
namespace RALRENOR.App
{
	using UnityEngine;
	using UnityEngine.UI;
	using RALRENOR.Framework;
	
	public class CLevelSelector : MonoBehaviour
	{
		public delegate void LevelSelectHandler(CLevelSelector selector);
		
		public int							m_Index;
		public int							m_Stars;
		private LevelSelectHandler			_callback;
		
		public void SetCallback(LevelSelectHandler callback)
		{
			var BUTTON = gameObject.FindChildPath("Unlocked/Button").GetComponent<Button>();
			// Existing listeners are removed so repeated calls do not make Selected fire more than
			// once.
			BUTTON.onClick.RemoveAllListeners();
			BUTTON.onClick.AddListener(Selected);
			
			_callback = callback;
		}
		
		/// <summary>
		/// The number shown is index + 1. With stars 2, Star1 and Star2 show patches and Star3
		/// shows empty; values above 3 fill all three.
		/// </summary>
		public void Init(int index, int stars)
		{
			m_Index = index;
			m_Stars = stars;
			
			var LOCKED = (stars < 0);
			var LOCKED_VIEW = gameObject.FindChildPath("Locked");
			var UNLOCKED_VIEW = gameObject.FindChildPath("Unlocked");
			LOCKED_VIEW.SetActive(LOCKED);
			UNLOCKED_VIEW.SetActive(!LOCKED);
			
			if (LOCKED)
			{
				var NUMBER_XFORM = LOCKED_VIEW.FindChildPath("Number");
				var NUMBER_TXT = NUMBER_XFORM.GetComponent<Text>();
				NUMBER_TXT.text = (m_Index+1).ToString();
			}
			else
			{
				var NUMBER_UNLOCKED_XFORM = UNLOCKED_VIEW.FindChildPath("Number");
				var NUMBER_UNLOCKED_TXT = NUMBER_UNLOCKED_XFORM.GetComponent<Text>();
				NUMBER_UNLOCKED_TXT.text = (m_Index+1).ToString();
				for (var i = 1; i <= 3; i++)
				{
					var XFORM = UNLOCKED_VIEW.FindChildPath("Star" + i);
					var EMPTY = XFORM.FindChildPath("Empty");
					var PATCH = XFORM.FindChildPath("Patch");
					EMPTY.SetActive(i > stars);
					PATCH.SetActive(i <= stars);
				}
			}
		}
		
		private void Selected()
		{
			if (_callback != null) _callback(this);
		}
    }
}
