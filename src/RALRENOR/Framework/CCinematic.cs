/*
 * Plays a camera-driven cutscene: it takes over from the main camera, drives its own Animator and
 * hands the view back when skipped or ended. Playback starts in Start, or, with m_PlayAtEnd, when
 * something calls BeginCinematic. The coroutine then locates the Deco and Characters transforms,
 * waits a second and swaps cameras. Animation events call TriggerAnimation and ShowDialog with
 * "Name:Value" strings resolved under those transforms. EndCinematic puts the main camera at the
 * cinematic camera's pose, destroys the object and raises OnCinematicEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using RALRENOR.Framework;

namespace RALRENOR.Framework
{
	public class CCinematic : CSavedBehaviour
	{
		public delegate void CinematicEvent();
		public CinematicEvent OnCinematicEnd = null;

		[Header("Prefab Properties...")]
		public bool m_PlayAtEnd = false;
		public string[] Dialog;
		public Camera m_CinematicCamera = null;
		Camera _mainCamera = null;
		Animator _animator = null;
		COrthoCameraSize _ortho;
		public static CCinematic activeCinematic = null;

		#region ISavedComponent
		//-------------------------------------------------------------------------
		// Saved functionality
		public override string GetComponentName()
		{
			return "CCinematic";
		}

		/// <summary>
		/// Nothing is saved, and SetValues ignores its input.
		/// </summary>
		public override string[] GetValues() 
		{
			string[] values = new string[0];
			return values;
		}

		public override void SetValues(string[] values) 
		{
		}
		#endregion
		public bool isPlaying { get; set; }

		void Start()
		{
			_animator = GetComponent<Animator> ();
			// activeCinematic is cleared here and is set only once BeginCinematic finds an
			// Animator.
			activeCinematic = null;
			if (!m_PlayAtEnd) {
				BeginCinematic ();
			} else {			
				// A deferred cinematic keeps its camera off until BeginCinematic's coroutine turns
				// it on.
				m_CinematicCamera.enabled = false;
			}
		}

		/// <summary>
		/// Plays the cinematic.
		/// MUST BE A METHOD so prefab references can call it.
		/// </summary>
		public void BeginCinematic()
		{
			Debug.Log ("BeginCinematic()");
			// Without an Animator on this object nothing starts and isPlaying stays unchanged.
			if (_animator)
			{
				activeCinematic = this;
				isPlaying = true;
				StartCoroutine(beginCinematic());
				_animator.StopPlayback();
			}
		}

		IEnumerator beginCinematic()
		{
			yield return new WaitForEndOfFrame ();
			// Deco must be an ancestor and Characters a child of Deco's parent; TriggerAnimation
			// and ShowDialog search only these two.
			_deco = transform.FindAncestor ("Deco");

			_characters = _deco.parent.FindChild("Characters");
			_ortho = FindObjectOfType<COrthoCameraSize> ();
			_ortho.m_CinematicMode = true;

			yield return new WaitForSeconds(1.0f);
			// The main camera is stored only here, so Update cannot skip during the first second.
			_mainCamera = GetMainCamera();
			_mainCamera.enabled = false;
			m_CinematicCamera.enabled = true;
			_animator.SetTrigger("Play");
			Time.timeScale = 1f;
		}

		Camera GetMainCamera()
		{
			// Camera.main returns an enabled camera tagged MainCamera; the path lookup is the
			// fallback.
			_mainCamera = Camera.main;
			if (_mainCamera != null) return _mainCamera;

			GameObject go = gameObject.FindPath("Main Camera");
			if (go != null)
				return go.GetComponent<Camera>();

			Debug.LogError("Couldn't find the main camera! "+Camera.allCamerasCount);

			return null;
		}

		void Update()
		{
			if ((_mainCamera != null) && (m_CinematicCamera != null))
			{
				// Detect a user touch, and if one is made, then end the cinematic
				if ((Input.touchCount > 0) || Input.GetMouseButtonDown(0)) {
					Debug.Log ("Skip Cinematic");
					var dialogueCanvasGO = GameObject.Find ("DialogueCanvas");
					if (dialogueCanvasGO != null) {
						dialogueCanvasGO.SetActive (false);
					}
					// Skipping fires the aim trigger on Scout_V2 before the camera hand-off.
					TriggerAnimation("Scout_V2:aim");
					EndCinematic();
				}
			}
		}

		/// <summary>
		/// Makes the cinematic finish.This will clean up all the objects that were created 
		/// after we're done.
		/// MUST BE A METHOD so prefab references can call it.
		/// </summary>
		public void EndCinematic()
		{
			isPlaying = false;
			activeCinematic = null;
			Debug.Log ("EndCinematic()");
			_animator.StopPlayback();
			// Copying pose and field of view makes the main camera continue from the cinematic's
			// last view.
			_mainCamera.transform.position = m_CinematicCamera.transform.position;
			_mainCamera.transform.rotation = m_CinematicCamera.transform.rotation;
			_mainCamera.fieldOfView = m_CinematicCamera.fieldOfView;
			_mainCamera.enabled = true;
			_ortho.m_CinematicMode = false;

			// Destroy takes effect after the current frame's update, so OnCinematicEnd still runs.
			GameObject.Destroy(gameObject);
			if (OnCinematicEnd != null)
				OnCinematicEnd ();
		}

		public void TriggerAnimation(string animatorAndTrigger)
		{
			Debug.Log ("TriggerAnimation->" + animatorAndTrigger);

			// break the input string into two parts.
			string[] pair = animatorAndTrigger.Split(':');
			string theObject = pair[0];
			string theTrigger = pair[1];
			var animObject = _deco.FindChildRecursive(theObject);
            if (animObject == null) {
                animObject = _characters.FindChildRecursive (theObject);
            }
			if (animObject != null)
			{
				// Got the animated object
				var animator = animObject.GetComponent<Animator>();
				if (animator != null)
				{
					// Trigger the animation call on this animator.
					animator.SetTrigger(theTrigger);
				}
				else
				{
					Debug.LogError(theObject+" does not have an Animator component!");
				}
			}
			else
			{
				Debug.LogError(theObject+" not found!");
			}
		}

		Transform _deco;
		Transform _characters;

		public void ShowDialog(string dialogAndLine)
		{
			Debug.Log ("ShowDialog->" + dialogAndLine);
			
			// break the input string into two parts.
			string[] pair = dialogAndLine.Split(':');
			string theObject = pair[0];
			// "Name:2" puts Dialog[2] into the first Text under Name; a non-numeric index makes
			// int.Parse throw.
			int theLine = int.Parse(pair[1]);
			var animObject = _deco.FindChildRecursive(theObject);
            if (animObject == null) {
                animObject = _characters.FindChildRecursive (theObject);
            }
			if (animObject != null)
			{
				// Got the animated object
				var text = animObject.GetComponentInChildren<Text>();
				if (text != null)
				{
					if (Dialog == null || theLine >= Dialog.Length)
						Debug.LogError("Dialog item ["+theLine+"] doesn't exist!");
					else
						text.text = Dialog[theLine];
				}
			}
			else
			{
				Debug.LogError(theObject+" not found!");
			}
		}
	}
}
