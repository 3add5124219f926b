/*
 * Drives one UI button or timed screen transition. Selecting it hides its parent panel, shows its
 * target panel and can load a scene, optionally clearing the UI manager's history first. Clicks
 * pass this GameObject to CUIManager, while the Escape key and the optional timed coroutine call
 * Selected directly. BackTo reverses the two panel states, and Popup only shows the target.
 */
using UnityEngine;
using System.Collections;

namespace RALRENOR.Framework
{
    public class CNavigation : MonoBehaviour
    {
        public GameObject m_ParentPanel;
        public GameObject m_TargetPanel;
        public bool m_bIsBackButton; 
        public bool m_bClearHistory;
        public bool m_bSceneTransition;
        public string m_SceneName;

        public bool m_bAutoTransition;
        public float m_TimedTranstion;

        private CUIManager m_UIManager;

        void Start()
        {
            // Null when no CUIManager exists in the scene; OnClick then does nothing.
            m_UIManager = Object.FindObjectOfType<CUIManager>();

            if (m_bAutoTransition)
            {
                StartCoroutine(AutoTransitionWithWait());
            }
        }

        void Update()
        {
            // Escape acts only on back buttons and is ignored while any popup dialogue's object is
            // active. Every back-button instance reacts to the same key press.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (m_bIsBackButton)
                {
                    CPopupDialogue[] dialogues = GameObject.FindObjectsOfType<CPopupDialogue>();
                    foreach (CPopupDialogue dialogue in dialogues)
                    {
                        if (dialogue.gameObject.activeSelf)
                        {
                            return;
                        }
                    }

                    Debug.Log(GetType().ToString() + "KeyCode.Escape");
                    Selected();
                }
            }
        }

        public void OnClick()
        {
            if (m_UIManager != null)
            {
                m_UIManager.OnClicked(this.gameObject);
            }
        }

        public void Selected()
        {
            if (m_ParentPanel)
            {
                m_ParentPanel.SetActive(false);
            }

            if (m_TargetPanel)
            {
                Debug.Log(gameObject.ToString() + " Seting Active:" + m_TargetPanel);
                m_TargetPanel.SetActive(true);
            }

            if (m_bSceneTransition)
            {
                string scene = m_SceneName;

                // if scene name is blank...
                if (scene == null || scene == string.Empty)
                {
                    // grab current level/scene name
                    scene = Application.loadedLevelName;
                }

                // History is cleared before the load request, and only when a UI manager was
                // found.
                if (m_bClearHistory)
                {
                    if (m_UIManager != null)
                    {
                        m_UIManager.ClearHistory();
                    }
                }

                // With a blank name such as "", the current scene's name is passed here instead.
                CServices.Instance.sceneManager.LoadLevelByName(scene);
            }
        }

        public void Popup()
        {
            if (m_TargetPanel)
            {
                Debug.Log(gameObject.ToString() + " POPS-UP:" + m_TargetPanel);
                m_TargetPanel.SetActive(true);
            }
        }

        IEnumerator AutoTransitionWithWait()
        {
            // Waits m_TimedTranstion seconds of scaled game time, then selects as if the button
            // were pressed.
            yield return new WaitForSeconds(m_TimedTranstion);

            Selected();
        }

        public void BackTo()
        {
            if (m_ParentPanel)
            {
                m_ParentPanel.SetActive(true);
            }

            if (m_TargetPanel)
            {
                m_TargetPanel.SetActive(false);
            }
        }
    }
}
