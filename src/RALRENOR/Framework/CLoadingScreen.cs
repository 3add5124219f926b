using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace RALRENOR.Framework 
{
	public class CLoadingScreen : MonoBehaviour 
	{
		public Image[] m_FadePanels;
		public float m_FadeTime;
		
		bool _transitioning;

		void Start () 
		{
			SetAlpha (1f);
			_transitioning = false;
		}

		public void CutToBlack ()
		{
			gameObject.SetActive(true);
			// A fade still running is stopped, so it can't undo the cut. Reusing Start forces full
			// opacity and clears the transition flag, so a new FadeIn is accepted even mid-fade.
			StopAllCoroutines ();
			Start ();
		}
		
		public void FadeIn ()
		{
			if (_transitioning)
			{
				Debug.Log ("REDUNDANT CALL");
				return;
			}

            Debug.Log("FADE IN");

			_transitioning = true;
			StartCoroutine(_fadeIn());
		}
		
		/// <summary>
		/// Waits a quarter second at full black before fading; uses unscaled time so the fade still
		/// runs while the game is paused.
		/// </summary>
		IEnumerator _fadeIn ()
		{
            SetAlpha(1f);
			yield return new WaitForEndOfFrame ();
            for (float wait = 0.25f; wait > 0f; wait -= Time.unscaledDeltaTime)
            {
                yield return null;
            }

			float timeRemaining = m_FadeTime;
			while (timeRemaining > 0f)
			{
				// Alpha goes from 1 toward 0 as time runs out; m_FadeTime of zero skips the loop
				// and hides the screen at once.
				SetAlpha (timeRemaining / m_FadeTime);
				timeRemaining -= Time.unscaledDeltaTime;
				yield return new WaitForEndOfFrame();
			}

			// Deactivating stops further updates; CutToBlack reactivates it.
			gameObject.SetActive(false);
			_transitioning = false;
		}

		void SetAlpha (float alpha)
		{
			for (int i = 0; i < m_FadePanels.Length; ++i)
			{
				Color color = m_FadePanels[i].color;
				color.a = alpha;
				m_FadePanels[i].color = color;
			}
		}
	}
}
