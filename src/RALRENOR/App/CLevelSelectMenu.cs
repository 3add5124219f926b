/*
 * Runs the level-select screen. It builds one badge per chapter, wires twenty fixed level buttons
 * in two groups of ten, and cross-fades between the chapter view and the level view. Start must
 * run InitBackgrounds, InitChapters and InitLevels before Update relies on the backgrounds,
 * selectors and scrollers they set up. Each frame Update animates the view transition, snaps both
 * scrollers after a swipe, moves parallax backgrounds and fades the current chapter's background
 * in; it does nothing while the store screen is active. Choosing a level saves the chapter and
 * level indices before the gameplay scene is loaded.
 */
namespace RALRENOR.App
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	using RALRENOR.Framework;
	
    public class CLevelSelectMenu : MonoBehaviour
	{
		/// <summary>
		/// Aspect range that AspectInterp blends across: 1.5 at 3:2, about 1.778 at 16:9.
		/// </summary>
		private const float	ASPECT_3x2			= 3f/2f;
		private const float	ASPECT_16x9			= 16f/9f;
		
		public string m_Music;
		[Header("Properties...")][Space(10f)]
		public CPropertyInt						m_ChapterIndexProperty;
		public CPropertyInt						m_LevelIndexProperty;
		public CLevelDirectory					m_Directory;
		public CPropertyBool					m_MusicEnabled;

		[Header("Chapter Selection...")][Space(10f)]
		
		public GameObject						m_ChapterSelectorPrefab;
		public Transform						m_Chapters;
		public Transform						m_ChapterBadges;
		public GameObject						m_ChapterUnlockPopup;
        public CGameItem m_ChapterUnlockItem;


        public CStoreScreen _store;
	
		[Header("Level Selection...")][Space(10f)]
		public Transform						m_Levels;
		
		public Transform						m_LevelPatches;
		
		private CChapterSelector				_currentChapter;
		
		private Transform[] 					_levelGroup;
		private CanvasGroup						_chaptersVis;
		private CanvasGroup						_levelsVis;
		private Transform						_GauzeBackground;
		private Transform						_RedBackground;
		private ScrollRect						_chapterScroller;
		private ScrollRect						_levelScroller;
		private CanvasGroup[]					_background;
		private UnityEngine.UI.Button           _unlockBuyButton;

		private Text							_chapterLabel;
		
		/// <summary>
		/// Screen x of the last press and release; their difference is the swipe length used for
		/// snapping.
		/// </summary>
		private float							_mouseDownAt			= 0f;
		private float							_mouseUpAt				= 0f;
		
		private CChapterSelector[]				_selectors;
		
		/// <summary>
		/// Transition progress, with 0 for the chapter view and 1 for the level view;
		/// _transitionDir is +1 or -1 while animating and 0 when idle.
		/// </summary>
		private float							_transition;
		private int								_transitionDir			= 0;
		/// <summary>
		/// Index of the chapter whose unlock fanfare is pending, or -1 when there is none; while
		/// set, chapter selection is ignored and the chapter scroller is pinned to that badge.
		/// </summary>
		private int								_chapterIsUnlocking		= -1;

        [Header("Debug Properties...")][Space(20f)]
        public CPropertyInt[] debug_PowerUp;



        /// <summary>
        /// InitBackgrounds runs before any chapter is open, so it falls back to the saved chapter
        /// index property. The subscription makes a change to the music setting restart or stop the
        /// playlist.
        /// </summary>
        private void Start()
		{
			InitBackgrounds();
			InitChapters();
			InitLevels();
			PlayMusic();
			
			m_MusicEnabled.Subscribe(PlayMusic);
		}

		private void OnDestroy()
		{
			m_MusicEnabled.Unsubscribe(PlayMusic);
		}
		
		/// <summary>
		/// Reads m_MusicEnabled.Value directly, so the same method serves both Start and the
		/// property subscription.
		/// </summary>
		private void PlayMusic(CProperty<bool> pProp = null)
		{
		    if (m_MusicEnabled.Value)
			{
				MasterAudio.ChangePlaylistByName(m_Music, true);
				MasterAudio.StartPlaylist(m_Music);
                MasterAudio.FadeAllPlaylistsToVolume(1f, 0.5f);
            }
			else
				MasterAudio.StopAllPlaylists();
		}

		#region Debug menu
		
		/// <summary>
		/// Closes any open chapter first, resets the chapter data, and then shows only chapter 0 as
		/// unlocked.
		/// </summary>
		public void ResetProgress()
		{
			CloseChapter();
			foreach (var c in m_Directory.m_Chapters)
				c.RESET();
			foreach (var c in m_ChapterBadges.GetComponentsInChildren<CChapterSelector>())
				c.SetUnlocked(c.m_Index == 0);
		}
		
		public void UnlockAll()
		{
			CloseChapter();
			foreach (var c in m_Directory.m_Chapters)
				c.UnlockAll();
			foreach (var c in m_ChapterBadges.GetComponentsInChildren<CChapterSelector>())
				c.SetUnlocked(true);
		}
		
		public void PowerUp()
		{
			for (var i = 0; i < debug_PowerUp.Length; i++)
				debug_PowerUp[i].Value += 10;
		}
		#endregion

		/// <summary>
		/// Each chapter's stats are loaded before its badge runs Init, because Init reads the star
		/// totals. If several chapters report unlocking, the highest index is kept. The badge
		/// container is widened to (cellSize.x + spacing.x) × count; for example, a cell of 200 and
		/// spacing of 20 over 5 chapters gives 1100.
		/// </summary>
		private void InitChapters()
		{
            _GauzeBackground = m_Chapters.gameObject.FindChildPath("GauzeBackground").transform;
            _chaptersVis = m_Chapters.GetComponent<CanvasGroup>();
			
			var CHAPTERS = m_Directory.m_Chapters;
			_selectors = new CChapterSelector[CHAPTERS.Length];

            _chapterIsUnlocking = -1;
			for (var i = 0; i < CHAPTERS.Length; i++)
			{
				// setup the MC's
				var CHAPTER = CHAPTERS[i];
				CHAPTER.LoadStats();
				
				var CHAPTER_BADGE = (GameObject) Instantiate(m_ChapterSelectorPrefab);
				CHAPTER_BADGE.transform.SetParent(m_ChapterBadges, false);
				
				var CHAPTER_SELECT = CHAPTER_BADGE.GetComponent<CChapterSelector>();
				var LAST = i == CHAPTERS.Length-1;
				var UNLOCKING = CHAPTER_SELECT.Init(i, CHAPTER, LAST, ChapterSelected, ShowUnlockPopup, m_Directory);
				_selectors[i] = CHAPTER_SELECT;
                if (UNLOCKING) _chapterIsUnlocking = i;
			}
			
			var GRID = m_ChapterBadges.GetComponent<GridLayoutGroup>();
			var RECT_XFORM = m_ChapterBadges.GetComponent<RectTransform>();
			float WIDTH;
			WIDTH = GRID.cellSize.x+GRID.spacing.x;
			RECT_XFORM.sizeDelta = new Vector2(WIDTH * CHAPTERS.Length, RECT_XFORM.rect.height);
			
			_chapterScroller = m_Chapters.GetComponent<ScrollRect>();
			_chapterScroller.horizontalNormalizedPosition = 0f;

            _unlockBuyButton = m_ChapterUnlockPopup.FindChildPath("Panel/ButtonBuyUnlock").GetComponent<Button>();
		}

		/// <summary>
		/// Level i is found in group floor(i/10) at child i%10, so level 13 is Group 2, child 3.
		/// Callbacks are wired once here; ChapterSelected later fills the buttons in with stars.
		/// </summary>
		private void InitLevels()
		{
			_RedBackground = m_Levels.gameObject.FindChildPath("Red Background").transform;
			_levelsVis = m_Levels.GetComponent<CanvasGroup>();
			_chapterLabel = m_Levels.gameObject.FindChildPath("Chapter Label/Label").GetComponent<Text>();
			_levelGroup = new Transform[]
				{
				m_LevelPatches.FindChild("Group 1"),
				m_LevelPatches.FindChild("Group 2")
			};
			var close = m_Levels.gameObject.FindChildPath("Chapter Label/Close").GetComponent<Button>();
			close.onClick.AddListener(CloseChapter);
			
			for (var i = 0; i < 20; i++)
			{
				var group = Mathf.FloorToInt(i * 0.1f);
				var level = _levelGroup[group].GetChild(i % 10).GetComponent<CLevelSelector>();
				level.SetCallback(LevelSelected);
			}
			
			_levelScroller = m_Levels.GetComponent<ScrollRect>();
		}
		
		/// <summary>
		/// Only the background of the starting chapter is made opaque; Update fades the others
		/// later.
		/// </summary>
		private void InitBackgrounds()
		{
			_background = new CanvasGroup[m_Directory.m_Chapters.Length];
			var index = _currentChapter == null ? m_ChapterIndexProperty.Value : _currentChapter.m_Index;
			for (var i = 1; i <= _background.Length; i++)
			{
				var n = gameObject.FindChildPath("Background_World0" + i);
				_background[i-1] = n.GetComponent<CanvasGroup>();
				_background[i-1].alpha = (i-1 != index ? 0f : 1f);
            }
		}
		
		/// <summary>
		/// A level is locked (stars -1) once the level before it has 0 stars, and every level after
		/// it stays locked. For stars [3,1,0,2], levels 0–2 are open, with level 2 showing no
		/// stars, and level 3 is locked. A chapter can use at most the 20 buttons wired in
		/// InitLevels.
		/// </summary>
		public void ChapterSelected(CChapterSelector selector)
		{
			if (_chapterIsUnlocking >= 0) return; // can't select while unlock fanfare is playing
            _currentChapter = selector;
			
			var CHAPTER = selector._data;
			var LEVELS = CHAPTER.m_Levels;
			_chapterLabel.text = CHAPTER.m_ChapterName;
            Debug.Log("CHAPTER SELECTED: " + CHAPTER.m_ChapterName + " (" + selector.m_Index + ")");
			
			var LOCK_REST = false;
			for (var i = 0; i < LEVELS.Length; i++)
			{
				var group = Mathf.FloorToInt(i * 0.1f);
				var level = _levelGroup[group].GetChild(i % 10).GetComponent<CLevelSelector>();
				var stars = LEVELS[i].m_StarsWon;
				if (LOCK_REST || (i > 0 && LEVELS[i-1].m_StarsWon == 0))
				{
					stars = -1;
					LOCK_REST = true;
				}
				level.Init(i, stars);
			}
			
			_levelScroller.horizontalNormalizedPosition = 0f;
			ShowLevels(true);
		}

        /// <summary>
        /// Badge that opened the unlock popup; PurchaseChapter and CancelPurchaseChapter act on it.
        /// </summary>
        private CChapterSelector activeChapterSelector;

        public void ShowUnlockPopup(CChapterSelector selector)
        {
            Debug.Log("ShowUnlockPopup()");
            if (_store != null) _store.ShowBrainCounter(false);
            activeChapterSelector = selector;

            var chapter = selector._data;

            m_ChapterUnlockPopup.SetActive(true);

            // Listeners are replaced on each opening so that one click runs the close action once.
            _unlockBuyButton.onClick.RemoveAllListeners();
            _unlockBuyButton.onClick.AddListener(() =>
            {
                Debug.Log("UnlockBuyButton was clicked!");
                m_ChapterUnlockPopup.SetActive(false);
            });
        }

        /// <summary>
        /// When the item is affordable, it is bought, the purchase flag is saved on the chapter
        /// data, and the badge is switched to its unlocking state. Otherwise the store opens on tab
        /// 2.
        /// </summary>
        public void PurchaseChapter()
        {
            if(CInventory.instance.IsItemAffordable(m_ChapterUnlockItem))
            {
                CInventory.instance.Purchase(m_ChapterUnlockItem);
                if (_store != null) _store.HideBrainCounter();

                Debug.Log("PurchaseChapter()");
                var selector = activeChapterSelector;
                var chapter = selector._data;
                chapter.m_UnlockPurchased = true;
                chapter.Save();
                selector.m_UnlockPurchased = true;
                selector.Unlock();
            }
            else
            {
                Debug.Log("Insufficient IGC to buy Chapter Unlock!");
                _store.gameObject.SetActive(true);
                _store.OpenTab(2);
            }
        }

        public void CancelPurchaseChapter()
        {
            if (_store != null) _store.HideBrainCounter();
            Debug.Log("CancelPurchaseChapter()");
            var selector = activeChapterSelector;
        }


		/// <summary>
		/// Clearing _currentChapter makes Update's current index -1, so the background crossfade
		/// pauses until the chapter view picks a badge.
		/// </summary>
		private void CloseChapter()
		{
            Debug.Log("CloseChapter");
			if (_currentChapter != null)
			{
				ShowLevels(false);
				_currentChapter = null;
			}
		}
		
		/// <summary>
		/// Only sets the direction; Update animates the change and toggles the views.
		/// </summary>
		private void ShowLevels(bool ToLevels)
		{
			_transitionDir = ToLevels ? 1 : -1;
		}
		
		private void SetY(Transform xform, float y)
		{
			xform.localPosition = new Vector3(xform.localPosition.x, y, xform.localPosition.z);
		}
		
		/// <summary>
		/// The chapter and level indices are saved before the gameplay scene loads.
		/// </summary>
		public void LevelSelected(CLevelSelector selector)
		{
			m_ChapterIndexProperty.Value = _currentChapter.m_Index;
			m_LevelIndexProperty.Value = selector.m_Index;
			m_ChapterIndexProperty.Save();
			m_LevelIndexProperty.Save();
            Debug.Log("Level selected: " + _currentChapter._data.m_ChapterName + ": " + (selector.m_Index+1));
			CServices.Instance.sceneManager.LoadLevelByName("Gameplay2D");
		}
		
		private void Update()
		{
            if (CStoreScreen.bStoreScreenActive) return;
            
			if (_transitionDir != 0)
			{
				// V rises from 0 to 1 in both directions: going forward it is _transition, and
				// going back it is 1 − _transition while _transition falls.
				var V = _transitionDir<=0 ? 1f-_transition : _transition; 
				if (_transitionDir>0)
				{
					_chaptersVis.alpha = CEase.Cubic.Out(1f, 0f, V);
					_levelsVis.alpha = CEase.Cubic.Out(0f, 1f, V);
					SetY(m_Levels.transform, CEase.Cubic.Out(-200f, 0f, V));
					SetY(m_Chapters.transform, CEase.Cubic.Out(32f, 232f, V));
				}
				else
				{
					_chaptersVis.alpha = CEase.Cubic.Out(0f, 1f, V);
					_levelsVis.alpha = CEase.Cubic.Out(1f, 0f, V);
					SetY(m_Levels.transform, CEase.Cubic.Out(0f, -200f, V));
					SetY(m_Chapters.transform, CEase.Cubic.Out(232f, 32f, V));
				}
				
				// At a rate of 3 per second the change takes about a third of a second. Both views
				// stay active until progress passes 0 or 1; then only the destination view stays
				// active.
				_transition += Time.smoothDeltaTime * 3f * _transitionDir;
				if (_transition > 1f || _transition < 0f)
				{
					_transition = Mathf.Clamp01(_transition);
					m_Chapters.gameObject.SetActive(_transitionDir<0);
					m_Levels.gameObject.SetActive(_transitionDir>0);
					_transitionDir = 0;
				}
				else
				{
					m_Chapters.gameObject.SetActive(true);
					m_Levels.gameObject.SetActive(true);
				}
			}
			
			if (Input.GetMouseButtonDown(0))
				_mouseDownAt = Input.mousePosition.x;
			
			if (Input.GetMouseButtonUp(0))
				_mouseUpAt = Input.mousePosition.x;
			
			var CHAPTER_SCREEN_SHOWING = m_Chapters.gameObject.activeSelf;
			var current = (_currentChapter == null) ? -1 : _currentChapter.m_Index;

            // On the level view, Escape returns to the chapters unless the unlock popup is open.
            if (Input.GetKeyDown(KeyCode.Escape) && !CHAPTER_SCREEN_SHOWING)
            {
                if (m_ChapterUnlockPopup != null && m_ChapterUnlockPopup.activeSelf == false)
                {
                    Debug.Log(GetType() + "KeyCode.Escape");
                    CloseChapter();
                    return;
                }
                else Debug.Log("POPUP active!");
            }
			
			// The scroller eases toward the unlocking badge. Once that badge's IsUnlocking clears,
			// the fanfare flag is saved and normal snapping resumes.
			if (_chapterIsUnlocking >= 0)
            {
                current = _chapterIsUnlocking;
			    // Scroll target is an offset plus index × step, both blended by aspect; at 3:2,
			    // chapter 2 gives 0.040 + 2 × 0.2775 = 0.595.
			    var target = AspectInterp(0.040f, -0.010f) + current * AspectInterp(0.2775f, 0.3075f);
			    ScrollTowards(_chapterScroller, target);

                if (!_selectors[_chapterIsUnlocking].IsUnlocking)
                {
                    var CHAPTER = _selectors[_chapterIsUnlocking]._data;
                    CHAPTER.m_UnlockFanfarePlayed = true;
                    CHAPTER.Save();
                    _chapterIsUnlocking = -1;
                }
            }
			else if (!Input.GetMouseButton(0))
			{
				var DELTA = _mouseDownAt - _mouseUpAt;
                // The swipe threshold is 50 px scaled by width/1024, which is 100 px on a
                // 2048-wide screen.
                var QUICK_SWIPE = Mathf.Abs(DELTA) > 50f * (Screen.width / 1024f);
				if (!CHAPTER_SCREEN_SHOWING)
				{
					// determine which end of the levelscroller to snap to
					float GOTO;

                    if (QUICK_SWIPE)
                    {
                        // A positive DELTA means the release was left of the press, which goes to
                        // the far end (1).
                        GOTO = (DELTA > 0f) ? 1f : 0f;
                    }
                    else
                    {
                        GOTO = (_levelScroller.horizontalNormalizedPosition > 0.5f) ? 1f : 0f;
                    }
					ScrollTowards(_levelScroller, GOTO);
				}

				if (CHAPTER_SCREEN_SHOWING)
				{
					// determine closest badge to center
					var MIN = float.MaxValue;
					for (var i = 0; i < _selectors.Length; i++)
					{
						var XFORM = _selectors[i].transform;
						var DIST = XFORM.position.x - 320f;
                        if (QUICK_SWIPE && Mathf.Sign(DELTA) == Mathf.Sign(DIST)) DIST *= 0.25f;
						if (Mathf.Abs(DIST) < Mathf.Abs(MIN))
						{
							current = i;
							MIN = DIST;
						}
					}
					var target = AspectInterp(0.040f, -0.010f) + current * AspectInterp(0.2775f, 0.3075f);
					// Once the scroller is close, DELTA is set to 0 so the swipe bias stops.
					if (ScrollTowards(_chapterScroller, target))
						_mouseDownAt = _mouseUpAt;
				}
				
			}
			// Parallax: each background moves from 0 to −400 as its scroller goes from 0 to 1.
			if (_GauzeBackground != null)
				SetX(_GauzeBackground, _chapterScroller.normalizedPosition.x * -400f);
			if (_RedBackground != null)
				SetX(_RedBackground, _levelScroller.normalizedPosition.x * -400f);


			if (current > -1)
			{
				for (var i = 0; i < _background.Length; i++)
                {
					var V = (i != current ? 0f : 1f);
					// Moves 2.5% of the way each frame, so the fade speed depends on the frame
					// rate.
					_background[i].alpha = Mathf.Lerp(_background[i].alpha, V, 0.025f);
				}
			}
		}

        /// <summary>
        /// Gives 0 at 3:2 and 1 at 16:9, and goes outside that range for other shapes; 4:3 gives
        /// about (1.333 − 1.5) / 0.278 ≈ −0.6, which extrapolates.
        /// </summary>
        private float screenShape()
        {
			var ASPECT = Screen.width / (float)Screen.height;
			return (ASPECT - ASPECT_3x2) / (ASPECT_16x9 - ASPECT_3x2);
        }
		
		private float AspectInterp(float value3x2, float value16x9)
		{
            float shape = screenShape();
			return value3x2 * (1f - shape) + value16x9 * shape;
		}
		
		private void SetX(Transform xform, float x)
		{
			xform.localPosition = new Vector3(x, xform.localPosition.y, xform.localPosition.z);
		}
		
		/// <summary>
		/// Moves one eighth of the remaining distance each frame; from 0 toward 0.6, the first step
		/// lands on 0.075. Returns true once within 0.05 of the target.
		/// </summary>
		private bool ScrollTowards(ScrollRect scroller, float target)
		{
			scroller.horizontalNormalizedPosition += (target - scroller.horizontalNormalizedPosition) * 0.125f;
			return Mathf.Abs(scroller.horizontalNormalizedPosition - target) < 0.05f;
		}
    }
}
