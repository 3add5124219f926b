using UnityEngine;
using RALRENOR.App;

namespace RALRENOR.Framework
{
	/// <summary>
	/// Sets up the persistent managers, audio and inventory, then loads the starting scene.
	/// </summary>
	public class CBootstrap : MonoBehaviour
	{
		public bool m_bStartHereOnPlay = false;
		public GameObject m_GameManagerPrefab;
		public GameObject m_SceneManagerPrefab;
		public GameObject m_InventoryPrefab;
		
        void Awake()
        {
			// Matching components should only be one (ignores child instances)
			if( GetComponents<CBootstrap>().Length == 1 )
			{
	            // Audio comes from an additive scene, loaded only when no MasterAudio exists yet.
	            if( !FindObjectOfType<MasterAudio>() )
	            {
	                Debug.Log("Merge Scene: AudioSetup");
	                Application.LoadLevelAdditive("AudioSetup");
	            }
				
				// Appear at top level in hierarchy
				InitManager<CGameManager>("GameManager", m_GameManagerPrefab);
				InitManager<CSceneManager>("SceneManager", m_SceneManagerPrefab);
				
				// The inventory is found by name, so renaming "_Inventory" causes a second copy on
				// every bootstrap.
				if(GameObject.Find("_Inventory") == null)
				{
					Debug.Log("Adding Inventory to Scene");
					GameObject inv = Instantiate(m_InventoryPrefab) as GameObject;
					inv.transform.SetParent(null);
					inv.name = "_Inventory";
					DontDestroyOnLoad(inv);
				}
				
				if( m_bStartHereOnPlay )
				{
					Debug.Log("Startup in current scene");
					// A null name with false reloads the scene that is open now, so play starts
					// from it.
					CServices.Instance.sceneManager.LoadLevelByName(null, false);                // reset the current level
				}
				else
				{
					Debug.Log("Autoload Initialization Scene.");
					CServices.Instance.sceneManager.LoadLevelByIndex(0);
				}
	        }
        }
		
		// This function initializes a manager object of type T if none exists yet
		private void InitManager<T>(string name, GameObject prefab) where T : MonoBehaviour
		{
			// A manager is instantiated only if no component of type T exists yet, which stops
			// duplicates when scenes reload.
			if( !FindObjectOfType<T>() )
			{
				Debug.Log("Init "+name);
				//Instantiate the manager object at the root, so it can persist across loads
				GameObject manager = Instantiate(prefab) as GameObject;
				manager.transform.SetParent(null);
				manager.name = name;
				DontDestroyOnLoad(manager);
			}
		}
	}
}
