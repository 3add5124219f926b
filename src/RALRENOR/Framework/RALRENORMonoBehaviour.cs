/*
 * Gives subclasses a coroutine wait that counts down game time and holds while the game manager
 * reports a pause.
 */
using UnityEngine;
using System.Collections;

namespace RALRENOR.Framework {
	public class RALRENORMonoBehaviour : MonoBehaviour {
		public Coroutine _sync (float t) {
			return StartCoroutine(PauseRoutine(t));
		}

		private IEnumerator PauseRoutine (float t) {
			while ( t > 0 ) {
				while (CServices.Instance.gameManager.IsPaused) {
					yield return new WaitForFixedUpdate();
				}
				yield return new WaitForEndOfFrame();
				t -= CServices.Instance.timer.gameDeltaTime;
			}
		}
	}
}
