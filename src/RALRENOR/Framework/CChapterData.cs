/*
 * A ScriptableObject grouping levels into a chapter, with its name, music, star requirement, badge
 * and unlock state. Totals are computed from each level's saved stats. Reset, unlock and load
 * calls go to every level before the chapter's own unlock flags are handled. Those flags persist
 * in PlayerPrefs under the lower-cased asset name.
 */
using UnityEngine;
using AdvancedInspector;
using RALRENOR.App;

namespace RALRENOR.Framework {
	public class CChapterData : ScriptableObject { 
		
		[Inspect(Priority = 0)]
		public string m_ChapterName;

		[Inspect(Priority = 1)]
		public string m_Music;

		[Inspect(Priority = 3)]
		public int m_StarsNeeded = 0;
		
		[Inspect(Priority = 2)]
		public int TotalStarsEarned 
		{
			get {
				int result = 0;
				for ( int i=0; i<m_Levels.Length; i++ ) {
					int stars = m_Levels[ i ].GetStarsWon();
					result += stars;
					
					// Counting stops at the first level with zero stars, so stars after a gap are
					// left out; for example, levels with 3, 0 and 2 stars give 3.
					if ( stars == 0 )
						break;
				}
				return result;
			}
		}
		
		[Inspect(Priority = 4)]
		public int TotalPoints 
		{
			get {
				int result = 0;
				for ( int i=0; i<m_Levels.Length; i++ ) {
					result += m_Levels[ i ].GetHighScore();
				}
				return result;
			}
		}
		
		[Inspect(Priority = 5)]
		public Sprite m_Badge;

		[Inspect(Priority = 8)]
		public bool m_UnlockPurchased;
		
		[Inspect(Priority = 9)]
		public bool m_UnlockFanfarePlayed;

		[Inspect(Priority = 10)]
		public GameObject m_BordersPrefab;

		[Inspect(Priority = 11)]
		public void RESET()
		{
			ResetAll(); 
			m_UnlockPurchased = false;
			m_UnlockFanfarePlayed = false;
			Save(); 
		}
		public void ResetAll(){
			for ( int i=0; i<m_Levels.Length; i++ )
			{
				m_Levels[ i ].ResetStats();
			}
		}
		
		public void UnlockAll()
		{
			m_UnlockPurchased = true;
			for ( int i=0; i<m_Levels.Length; i++ )
			{
				m_Levels[ i ].ResetStats(false);
			}
			Save(); 
		}
		
		
		[Inspect(Priority = 12)]
		public CLevelData[] m_Levels;
		
		
		public void LoadStats () {
			for ( int i=0; i<m_Levels.Length; i++ )
			{
				m_Levels[ i ].LoadStats();
			}

			string id = GetSaveId();
			m_UnlockPurchased = PlayerPrefs.GetInt( id+"_unlockpurchased", 0 ) == 1;
			m_UnlockFanfarePlayed = PlayerPrefs.GetInt( id+"_unlockfanfare", 0 ) == 1;

		}
		private string GetSaveId() {
			return this.name.ToLower();
		}
		/// <summary>
		/// Only sets the keys; unlike CLevelData.ResetStats, it does not call PlayerPrefs.Save
		/// itself.
		/// </summary>
		public void Save() {
			string id = GetSaveId();
			PlayerPrefs.SetInt( id+"_unlockpurchased", m_UnlockPurchased ? 1 : 0 );
			PlayerPrefs.SetInt( id+"_unlockfanfare", m_UnlockFanfarePlayed ? 1 : 0 );
		}

	}
}
