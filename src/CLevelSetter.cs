/*
 * Turns a UI button's flat level number into saved chapter and level indices, then loads the
 * gameplay scene.
 */
using UnityEngine;
using UnityEngine.UI;
using RALRENOR.Framework;

public class CLevelSetter : MonoBehaviour
{
	public int IndexToSet;
	public CPropertyInt ChapterIndexProperty;
	public CPropertyInt LevelIndexProperty;
	private string m_SceneName = "Gameplay2D";

	void Start ()
	{
		GetComponent<Button>().onClick.AddListener(SelectLevel);
	}

	public void SelectLevel()
	{
		// Twenty levels per chapter: IndexToSet 45 gives chapter 2, level 5.
		int chIndex = Mathf.FloorToInt(IndexToSet / 20f);
		int levIndex = IndexToSet % 20;
		ChapterIndexProperty.Value = chIndex;
		LevelIndexProperty.Value = levIndex;

		ChapterIndexProperty.Save();
		LevelIndexProperty.Save();

		if (levIndex == LevelIndexProperty.Value) {
			CServices.Instance.sceneManager.LoadLevelByName(m_SceneName, true);
		}
	}
}
