/*
 * Persists across scenes and loads levels behind a shared loading overlay. Start waits a tenth of
 * a second, then runs a pass with no level name. That pass sets up the overlay without showing it
 * and reports finished loading to the game manager. The first load finds or creates the
 * "Canvas_LoadingOverlay" object and keeps it across scenes. A coroutine then optionally cuts to
 * black and fades, loads "Bumper" and then the scene the switcher maps the name to, and after one
 * frame tells the game manager that loading has finished.
 */
using UnityEngine;
using System.Collections;

namespace RALRENOR.Framework
{
    public class CSceneManager : MonoBehaviour
    {
        public GameObject m_LoadingOverlayPrefab;

        private GameObject m_LoadingObjectInstance;

        private CLoadingScreen _loadingScreen;
        AsyncOperation asyncLoad;

        #region lifecycle
        void Start()
        {
            TimeStamp("Start");
            DontDestroyOnLoad(this);

            // Invoke looks the method up by its name string, so that string must stay in step with
            // StartHere's name.
            Invoke("StartHere", 0.1f);

        }

        void StartHere()
        {
            LoadLevelByName(null, false);
        }
        #endregion

        public void NavigateTo(string sceneName)
        {
        }

        private void TimeStamp(string logText)
        {
            Debug.Log(System.DateTime.Now + " " + GetType() + " -> " + logText);
        }

        //
        // loads the loading screen GUI into memory
        //
        public void LoadLevelByName(string levelName, bool showLoadingScreen = true)
        {
            TimeStamp("LoadLevelByName [" + levelName + "]");

            // The overlay is set up only on the first call; later calls reuse the stored instance
            // and loading screen.
            if (m_LoadingObjectInstance == null)
            {
                // instantiate the loading screen
                GameObject loadingOverlay = GameObject.Find("Canvas_LoadingOverlay");

                // An overlay already in the scene is preferred. Only when none is found is one
                // loaded through CResourceLoader, then renamed so that later Find calls match it
                // despite the "(Clone)" suffix.
                if (loadingOverlay == null)
                {
                    TimeStamp("Cannot find Canvas_LoadingOverlay");

                    Debug.Log("Instantiating:  Canvas_LoadingOverlay");
                    GameObject overlayPrefab = CResourceLoader.instance.Load<GameObject>("Canvas_LoadingOverlay") as GameObject;

                    loadingOverlay = (Instantiate(overlayPrefab) as GameObject);
                    loadingOverlay.name = "Canvas_LoadingOverlay";

                    TimeStamp("Instantiated Canvas_LoadingOverlay");
                }

                loadingOverlay.GetComponent<Canvas>().enabled = true;

                _loadingScreen = loadingOverlay.GetComponent<CLoadingScreen>();

                m_LoadingObjectInstance = loadingOverlay;

                // Kept across scene loads so the overlay survives the level switches below.
                DontDestroyOnLoad(loadingOverlay);
            }

            TimeStamp("\tStartCoroutine(LoadAsync(levelName, showLoadingScreen));");
            StartCoroutine(LoadAsync(levelName, showLoadingScreen));
        }

        IEnumerator LoadAsync(string levelName, bool showLoadingScreen)
        {
            if (showLoadingScreen)
            {
                _loadingScreen.CutToBlack();
            }

            if (showLoadingScreen)
            {
                _loadingScreen.FadeIn();
            }

            if (levelName != null)
            {
                TimeStamp("\tLoadLevel [Bumper]");
                Application.LoadLevel("Bumper");
                levelName = CSceneSwitcher.instance.GetActualScene(levelName);
                TimeStamp("\tAsync loading->" + levelName);
                // The requested name is first mapped through CSceneSwitcher. Both loads are
                // requested in the same frame, and the coroutine then yields one frame.
                Application.LoadLevel(levelName);
                yield return null;
            }
            TimeStamp(" loaded");

            // Also reached for a null name, so the startup pass still reports finished loading.
            CServices.Instance.gameManager.FinishedLoading();
            TimeStamp("  CServices.Instance.gameManager.FinishedLoading();");
        }

        public void RemoveLoadingScreen()
        {
            // Does nothing before the first LoadLevelByName call or while the overlay object is
            // inactive.
            if (m_LoadingObjectInstance != null && m_LoadingObjectInstance.activeSelf)
            {
                _loadingScreen.FadeIn();
            }
        }

        public void LoadLevelByIndex(int levelIndex)
        {
            // Loads by build index directly, without the overlay or the FinishedLoading call.
            Application.LoadLevel(levelIndex);
            Debug.Log("LoadedLevel:" + levelIndex);
        }
    }
}
