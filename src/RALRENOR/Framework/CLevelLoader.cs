/*
 * Loads the current level when the game manager signals initialization, then plays an intro. The
 * camera starts zoomed in and grayscale, blends out over m_TransitionTime, optionally shows a
 * paged tutorial, and re-enables the game-over check. Chapter and level come from saved index
 * properties, wrapped into the directory's arrays, and reading CurrentLevel also assigns the level
 * to the designer that LoadLevel builds from. Music follows the music-enabled property through a
 * subscription made in Start.
 */
using UnityEngine;
using System.Collections;
using RALRENOR.App;
using UnityEngine.UI;

namespace RALRENOR.Framework
{
	public class CLevelLoader : MonoBehaviour
	{
		public delegate void LevelEvent(CLevelData level);
		public static event LevelEvent OnLevelLoaded;

		public static int s_currentChapterIndex = 0;
		public static int s_currentLevelIndex = 0;

		public CLevelDirectory m_Directory;
		public float m_TransitionTime;
		public Animator m_HUD_Transition;
		public CPropertyInt m_CurrentChapterIndex;
		public CPropertyInt m_CurrentLevelIndex;
		public Transform m_TutorialPopup;
		public CPropertyBool m_MusicEnabled;

		Camera _mainCamera;
		CC_Grayscale _effect;
		COrthoCameraSize _zoom;
		CLevelDesigner _designer;
		float _timeRemaining;
		CPlayerAvatar player;

		/// <summary>
		/// A negative index is reset to 0; larger ones wrap, so index 5 with 3 chapters selects
		/// chapter 2.
		/// </summary>
		public CChapterData CurrentChapter { get { if (m_CurrentChapterIndex.Value < 0)
					m_CurrentChapterIndex.Value = 0;
				var chapters = m_Directory.m_Chapters;
				int index = m_CurrentChapterIndex.Value % chapters.Length;
				return chapters[index]; } }
		/// <summary>
		/// Besides returning the level, assigns it to the designer; _designer is set in Start, so
		/// this needs Start to have run.
		/// </summary>
		public CLevelData CurrentLevel { get { if(m_CurrentLevelIndex.Value < 0)
					m_CurrentLevelIndex.Value = 0;
				CChapterData chData = CurrentChapter;
				int index = m_CurrentLevelIndex.Value % chData.m_Levels.Length;
				return _designer.m_CurrentLevel = chData.m_Levels[index]; } }

		void Start()
		{
			var gm = CRequired.Lookup<CGameManager>();
			if (gm != null) {
				gm.Subscribe(GameEvent.INITIALIZING, OnGameLoading);
			}
			_designer = GetComponent<CLevelDesigner>();
			m_MusicEnabled.Subscribe(PlayMusic);
		}

		void OnDestroy()
		{
			var gm = CRequired.Lookup<CGameManager>();
			if (gm != null) {
				gm.Unsubscribe(GameEvent.INITIALIZING, OnGameLoading);
			}
			m_MusicEnabled.Unsubscribe(PlayMusic);
		}

		void OnGameLoading(GameEventData gameEvent)
		{
			if(_mainCamera == null)
				_mainCamera = Camera.main;

			int camMask = 0;
			if (_mainCamera != null) {
				camMask = _mainCamera.cullingMask;
				_mainCamera.cullingMask = 0;	// Hides everything until we're done loading.
			}

			// Reading CurrentChapter then CurrentLevel normalizes both indices and hands the level
			// to the designer before LoadLevel builds it.
			CChapterData chData = CurrentChapter;
			s_currentChapterIndex = m_CurrentChapterIndex.Value;
			CLevelData level = CurrentLevel;
			s_currentLevelIndex = m_CurrentLevelIndex.Value;
			_designer.LoadLevel(true);

			PrepTransition(level);
			player = FindObjectOfType<CPlayerAvatar>();
			// Without a player the start-up stops here, but the camera mask is still restored.
			if (player == null) {
				Debug.LogError("PLAYER NOT FOUND!");
				if (_mainCamera != null) {
					_mainCamera.cullingMask = camMask;
				}
				return;
			}
			player.Initialize();
			CGameManager gm = CRequired.Lookup<CGameManager>();
			gm.StartGameRunner();

			gm.CurrentLevelName.Value = gm.CurrentLevelName.m_ValueNewGame = level.m_DisplayName;

			CRequired.Lookup<CSceneManager>().RemoveLoadingScreen();


			if (OnLevelLoaded != null) {
				OnLevelLoaded(_designer.m_CurrentLevel);
			}

			if (_mainCamera != null) {
				_mainCamera.cullingMask = camMask;
			}

			PlayMusic();

			Debug.Log("ZOOM OUT");
			StartCoroutine(ZoomOut());
		}

		/// <summary>
		/// The optional parameter lets this serve both as the property's change callback and as a
		/// direct call.
		/// </summary>
		void PlayMusic(CProperty<bool> pProp = null)
		{
			if (m_MusicEnabled.Value) {

				MasterAudio.ChangePlaylistByName(CurrentChapter.m_Music, true);
				MasterAudio.StartPlaylist(CurrentChapter.m_Music);
				MasterAudio.FadeAllPlaylistsToVolume(1, 0.5f);

			}
			else {
				MasterAudio.StopAllPlaylists();
			}
		}

		void PrepTransition(CLevelData level)
		{
			_effect = FindObjectOfType<CC_Grayscale>();
			if (_effect != null) {
				_effect.amount = 1;
			}

			Debug.Log("SET ORTHO ZOOMED IN");

			_zoom = FindObjectOfType<COrthoCameraSize>();
			// A zoomed FOV of zero or less falls back to 14.
			float fov = level.m_ZoomedFOV > 0 ? level.m_ZoomedFOV : 14f;
			_zoom.SetPerspective(level.m_ZoomedPosition, level.m_ZoomedRotation, fov);
			_zoom.m_PerspectiveBlend = 1;
	
			
			if (m_HUD_Transition != null) {
				m_HUD_Transition.SetBool("In", false);
			}

			// Restarts the countdown that ZoomOut spends blending the camera out.
			_timeRemaining = m_TransitionTime;
		}

		IEnumerator ZoomOut()
		{
			// The game-over check stays inactive through the intro and tutorial and is re-enabled
			// at the end.
			var over = FindObjectOfType<CGameOverCheck>();
			over.gameObject.SetActive(false);

			yield return new WaitForSeconds(2.5f);	// Hang on a bit before we zoom out.
			// Also waits out any cinematic the zoom component is running.
			while (_zoom.m_CinematicMode) {
				yield return new WaitForEndOfFrame();
			}

			player.FaceInitialDirection();

			var readyGo = gameObject.FindPath("Canvas_InGame/Panel_HUD/ReadyGo/ReadyGo");
			if (readyGo != null) {
				var anim = readyGo.GetComponent<Animator>();
				if (anim != null) {
					anim.SetBool("go", true);
				}
				else {
					Debug.Log("Couldn't find READY GO animator!");
				}
			}
			else {
				Debug.Log("Couldn't find READY GO container!");
			}

			while (_timeRemaining > 0f) {
				_timeRemaining -= Time.deltaTime;
				// delta rises from 0 to 1: with m_TransitionTime 2 and 0.5 s remaining, delta is
				// 0.75, so the perspective blend is 0.25; grayscale fades on a cubic ease-in.
				var delta = 1f - Mathf.Clamp01(_timeRemaining / m_TransitionTime);
				_zoom.m_PerspectiveBlend = 1f - delta;
				
				if (_effect != null) {
					_effect.amount = 1f - CEase.Cubic.In(delta);
				}
				yield return new WaitForEndOfFrame();
			}
			if (_effect != null) {
				_effect.enabled = false;
			}

			if (CurrentLevel.m_Tutorial != null && !CurrentLevel.m_TutorialSeen && CurrentLevel.m_Tutorial.Length > 0) {

				var container = m_TutorialPopup.gameObject.FindChildPath("Background/Container").transform;
				var prev = m_TutorialPopup.gameObject.FindChildPath("Background/PrevButton").GetComponent<Button>();
				var next = m_TutorialPopup.gameObject.FindChildPath("Background/NextButton").GetComponent<Button>();

				var page = new GameObject[CurrentLevel.m_Tutorial.Length];
				// currentPage is captured by both button lambdas, which clamp it to the page range
				// and update button interactivity.
				int currentPage = 0;

				prev.interactable = currentPage > 0;
				next.interactable = currentPage < page.Length -1;

				prev.onClick.AddListener(()=>{
					currentPage = Mathf.Max(currentPage - 1, 0);
					prev.interactable = currentPage > 0;
					next.interactable = currentPage < page.Length -1;
				});
				
				next.onClick.AddListener(()=>{
					currentPage = Mathf.Min(currentPage + 1, page.Length - 1);
					prev.interactable = currentPage > 0;
					next.interactable = currentPage < page.Length -1;
				});


				for (int i = 0; i < page.Length; i++) {
					page[i] = Instantiate(CurrentLevel.m_Tutorial[i]) as GameObject;
					page[i].transform.SetParent(container, false);
				}
				
				m_TutorialPopup.gameObject.SetActive(true);

				// Each frame shows only the page at currentPage, until something deactivates the
				// popup.
				while (m_TutorialPopup.gameObject.activeSelf) {
					for (int i = 0; i < page.Length; i++) {
						page[i].SetActive(i == currentPage);
					}
					yield return new WaitForEndOfFrame();
				}
				// Removing the listeners and pages leaves the popup empty for the next run.
				prev.onClick.RemoveAllListeners();
				next.onClick.RemoveAllListeners();
				container.RemoveChildren();
				
				// Marks the tutorial seen so this check skips it on a later zoom-out.
				CurrentLevel.m_TutorialSeen = true;
			}

			if (m_HUD_Transition != null) {
				m_HUD_Transition.SetBool("In", true);
			}

			over.gameObject.SetActive(true);

		}
	}
}
