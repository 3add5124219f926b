using UnityEngine;
using RALRENOR.Framework;

/// <summary>
/// Loads sceneName on the back key unless a blocking object or any active popup is visible.
/// </summary>
public class CChapterSelectBackButton : MonoBehaviour {
	public bool bSceneTransition;
	public string sceneName;
	public GameObject[] m_DisableBackButtonIfEnabled;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		bool bDisableBack = false;
		// Every entry must be assigned; a null slot throws here each frame.
		for(int i = 0 ; i < m_DisableBackButtonIfEnabled.Length ; i++)
		{
			if(m_DisableBackButtonIfEnabled[i].activeSelf)
			{
				bDisableBack = true;
			}
		}

		if (!bDisableBack && Input.GetKeyDown(KeyCode.Escape)) {
			// Check if a player opened a panel instead
			CPopupDialogue[] dialogues = FindObjectsOfType<CPopupDialogue>();
			foreach(CPopupDialogue item in dialogues)
			{
				if(item.gameObject.activeSelf) bDisableBack = true;
			}

			if(!bDisableBack)
			{
				Debug.Log(GetType() + "KeyCode.Escape");
				// Without bSceneTransition, Escape is only logged.
				if (bSceneTransition)
				{
					Application.LoadLevel(sceneName);
				}
			}
		}
	}
}
