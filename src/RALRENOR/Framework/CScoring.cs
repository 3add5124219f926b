using UnityEngine;

namespace RALRENOR.Framework
{
	/// <summary>
	/// Keeps the level score and high score in shared properties.
	/// </summary>
	public class CScoring : MonoBehaviour
	{
		// state variables
		// current values all in CProperty variables
		public CPropertyInt m_LevelScorePropRef;
		public CPropertyInt m_LevelHighScorePropRef;
		
		private bool _beatHighScore = false;
		public bool BeatHighScore { get { return _beatHighScore; } }
        public int currentScore { get { return m_LevelScorePropRef.Value; } }

		void Start ()
		{
			// Expects a CGameManager on the same GameObject, and the score resets at each
			// INITIALIZING event.
			gameObject.GetComponent<CGameManager>().Subscribe(GameEvent.INITIALIZING, this.ClearScore);
		}
	
		private void ClearScore(GameEventData gameEvent)
		{
			m_LevelScorePropRef.Value = 0;
			_beatHighScore = false;
		}
		
		public void AddPoints(int pts)
		{
            // The metric is added even when the score property is missing, and skipped (the lookup
            // warns) when there is no metrics component.
            if (CServices.Instance.metrics != null)
            {
                CServices.Instance.metrics.Add("LevelScore", pts);
            }

			if (m_LevelScorePropRef != null)
			{
				m_LevelScorePropRef.Value += pts;
				
                if (m_LevelHighScorePropRef != null)
                {
                    // A high score set earlier with the same score value does not count as beaten.
                    if (m_LevelScorePropRef.Value > m_LevelHighScorePropRef.Value)
                    {
                        m_LevelHighScorePropRef.Value = m_LevelScorePropRef.Value;
                        _beatHighScore = true;
                    }
                }
			}
		}
	}
}
