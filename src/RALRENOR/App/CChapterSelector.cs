/*
 * Controls one chapter badge on the chapter-select screen. Init works out whether the chapter is
 * locked, waiting for its unlock fanfare, or unlocked, using the directory's star totals, the
 * purchase flag and the fanfare flag. SetUnlocked turns that into an animator state and a
 * progress-bar display. Clicks go to the select handler or the locked-click handler that the menu
 * passed in. UnlockFanfareComplete stores the fanfare flag and runs Init again, and Update keeps
 * the sprite faded with its parent CanvasGroup.
 */
namespace RALRENOR.App
{
	using UnityEngine;
	using RALRENOR.Framework;
	using UnityEngine.UI;
	
	public class CChapterSelector : MonoBehaviour
	{
		public delegate void ChapterSelectHandler(CChapterSelector selector);
		
		public Text							m_Title;
		public CStarsProgress				m_Progress;
		public UnityEngine.UI.Button		m_Badge;
		public SpriteRenderer				m_BadgeImage;
		public GameObject					m_ArrowToNext;
		public bool							m_UnlockPurchased;

		/// <summary>
		/// Public but hidden so the menu can read the chapter data and directory behind a badge.
		/// </summary>
		[HideInInspector]
		public CChapterData					_data;
		[HideInInspector]
		public CLevelDirectory				_directory;
		
		[HideInInspector]
		public int							m_Index;
		
		private ChapterSelectHandler		_onSelect;
		private ChapterSelectHandler		_onLockedClick;
		private Animator					_lockAnimator;
		/// <summary>
		/// Animator value: 0 is locked, 1 is unlocking (fanfare pending), 2 is unlocked.
		/// </summary>
		private int							_state = 0;
		private bool						_unlocked = false;
        private bool                        _isUnlocking = false;
		private bool						_last = false;
		
		private CanvasGroup					_group;

        public bool IsUnlocking
        {
            get { return _isUnlocking; }
        }

        /// <summary>
        /// Returns true when the chapter qualifies but its fanfare has not played yet; such a
        /// chapter is shown locked in state 1. For example, index 2 with 30 total stars, 25 needed
        /// and no fanfare played gives _unlocked true, then _isUnlocking true, then _unlocked
        /// false. Chapter 0 is always unlocked here and never unlocking.
        /// </summary>
        public bool Init(int index, CChapterData chapter, bool last, ChapterSelectHandler onSelect, ChapterSelectHandler onLockedClick, CLevelDirectory directory)
		{
			_data				= chapter;
			_directory			= directory;
			_onSelect			= onSelect;
			_onLockedClick		= onLockedClick;
			m_Index				= index;
			_last				= last;
			
			m_Title.text		= chapter.m_ChapterName;
			m_BadgeImage.sprite	= chapter.m_Badge;
			
			_lockAnimator		= GetComponentInChildren<Animator>();
			
			// total collected
			var TOTAL_STARS		= _directory.TotalStars;
			var STARS_TO_UNLOCK	= _directory.StarsToUnlock(_data, false);
			_unlocked = (index == 0 || chapter.m_UnlockPurchased || TOTAL_STARS >= STARS_TO_UNLOCK);
			_isUnlocking = (index > 0 && _unlocked && !chapter.m_UnlockFanfarePlayed);
			if (_isUnlocking) _unlocked = false;
			
			SetUnlocked(_unlocked);
			
			// UnlockFanfareComplete calls Init again, so the earlier listener goes first and
			// Selected fires once per click.
			m_Badge.onClick.RemoveAllListeners();
			m_Badge.onClick.AddListener(Selected);
			return _isUnlocking;
		}
		
		/// <summary>
		/// Used after a purchase to put the badge into state 1. _unlocked is left as it was, so
		/// taps still go to the locked handler until the fanfare completes and Init runs again.
		/// </summary>
		public void Unlock()
		{
			_isUnlocking = true;
            SetUnlocked(false);
		}
		
		/// <summary>
		/// Only the visuals change here, not _unlocked, so click routing stays as Init set it.
		/// Unlocked shows this chapter's earned stars against m_StarsNeeded. Locked shows the total
		/// stars against the stars needed to unlock it.
		/// </summary>
		public void SetUnlocked(bool unlocked)
		{
			var UNLOCK_ON			= _directory.StarsToUnlock(_data, true);
			var TOTAL_STARS			= _directory.TotalStars;
			
			_state = unlocked ? 2 : (_isUnlocking?1:0);
            _lockAnimator.SetInteger("State", _state);
			
			if (unlocked)
			{
				var VALUE			= _data.TotalStarsEarned;
				var MAXVALUE		= _data.m_StarsNeeded;
				m_Progress.SetValues(VALUE, MAXVALUE, false);
				m_ArrowToNext.SetActive(TOTAL_STARS >= UNLOCK_ON && !_last);
                // Cleared so that a later SetUnlocked(false) shows state 0 rather than 1.
                _isUnlocking = false;
			}
			else
			{
				var VALUE			= _directory.TotalStars;
				var MAXVALUE		= _directory.StarsToUnlock(_data, false);
				m_Progress.SetValues(VALUE, MAXVALUE, true);
				m_ArrowToNext.SetActive(false);
			}
		}


		private void Selected()
		{
            Debug.Log("Selected");
			if (!_unlocked)
			{
                Debug.Log("!unlocked");
				if (_onLockedClick != null)
                {
                    Debug.Log("Locked Click Invoke");
                    _onLockedClick.Invoke(this);
                }
				return;
			}
			
			if (_onSelect != null)
				_onSelect.Invoke(this);
		}
		
		/// <summary>
		/// With the fanfare flag now saved, the repeated Init finds the chapter unlocked if the
		/// star or purchase condition still holds, and returns false.
		/// </summary>
		public void UnlockFanfareComplete()
		{
            UnityEngine.Debug.Log("UNLOCK FANFARE COMPLETE");
            _isUnlocking = false;
            _data.m_UnlockFanfarePlayed = true;
            _data.Save();
            Init(m_Index, _data, _last, _onSelect, _onLockedClick, _directory);
		}
		
		/// <summary>
		/// The parent CanvasGroup is looked up lazily on the first frame. Its alpha is copied onto
		/// the SpriteRenderer because a CanvasGroup fades only UI graphics. The animator state is
		/// sent again every frame.
		/// </summary>
		private void Update()
		{
			if (_group == null) _group = GetComponentInParent<CanvasGroup>();
			m_BadgeImage.color = new Color(1f, 1f, 1f, _group.alpha);
            _lockAnimator.SetInteger("State", _state);
		}
	}
}
