/*
 * Holds the chapter list and sums points, earned stars and star requirements across chapters in
 * order.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
	public class CLevelDirectory : ScriptableObject
	{
		[Space(10)]
		public CChapterData[] m_Chapters;


		public int TotalPoints { get { 
				int tot = 0; 
				for (int i = 0; i < m_Chapters.Length; i++)
					tot += m_Chapters[i].TotalPoints;
				return tot; 
			} }
		public int TotalStars {
			get {
				int tot = 0;
				for (int i = 0; i < m_Chapters.Length; i++)
					tot += m_Chapters[i].TotalStarsEarned;
				return tot;
			}
		}
		/// <summary>
		/// Inclusive counts the given chapter's requirement too: with needs 0,10,20 and the second
		/// chapter, inclusive gives 10, exclusive 0.
		/// </summary>
		public int StarsToUnlock(CChapterData currentChapter, bool inclusive)
		{
			int needed = 0;
			for (int i = 0; i < m_Chapters.Length; i++) {
				var ch = m_Chapters[i];
				if (inclusive)
					needed += ch.m_StarsNeeded;
				if (ch == currentChapter)
					return needed;
				if (!inclusive)
					needed += ch.m_StarsNeeded;
			}
			return needed;
		}
	}

}
