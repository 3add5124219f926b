using UnityEngine;
using RALRENOR.App;

namespace RALRENOR.Framework
{
	/// <summary>
	/// The CGameEvents class handles the game flow actions raised from the UI:
	/// advancing to the next level and starting, restarting or quitting a game.
	/// </summary>
	public class CGameEvents : MonoBehaviour
	{
		public CPropertyInt m_ChapterIndexProperty;
		public CPropertyInt m_LevelIndexProperty;
		public CLevelDirectory m_Directory;
		
		
		public string[] achievementId = {"ACHIEVEMENT_ID_1", "ACHIEVEMENT_ID_2", "ACHIEVEMENT_ID_3", "ACHIEVEMENT_ID_4", "ACHIEVEMENT_ID_5"};
				
		/// <summary>
		/// The index wraps, so chapter 7 with five ids reports id 2.
		/// </summary>
		void ReportAchievment(int index)
		{
			index = index % achievementId.Length;
			CServices.Instance.gameCenterService.Achievement(achievementId[index], 100f);
		}
		
		public void AdvanceToNextLevel()
		{
			// Indexes are not range-checked, so an out-of-range chapter throws.
			CChapterData currentChapterData = m_Directory.m_Chapters[ m_ChapterIndexProperty.Value ];
			int nextLevel = m_LevelIndexProperty.Value + 1;
			
			// Finishing the last level of a chapter unlocks that chapter's achievement and goes
			// back to level select, and the level index stays as it is.
			if( nextLevel >= currentChapterData.m_Levels.Length )
			{	// load the next chapter (level select screen) 
				ReportAchievment(m_ChapterIndexProperty.Value);
				CServices.Instance.sceneManager.LoadLevelByName("LevelSelectSvZ", true);
			}
			else
			{	//increment level index
				m_LevelIndexProperty.Value = nextLevel;
			}
		}
		
		public void StartNewGame()
		{
			CServices.Instance.gameManager.StartNewGame();
			CServices.Instance.gameManager.Loading();
		}
		
		public void StartGame()
		{
			CServices.Instance.gameManager.StartGame();
		}
		
		public void RestartGame()
		{
			CServices.Instance.gameManager.RestartGame();
		}
		
        public void QuitGame()
        {
			CServices.Instance.gameManager.QuitGame();
        }
		
		public void Loading()
		{
            CServices.Instance.gameManager.Loading();
		}
	}
}
