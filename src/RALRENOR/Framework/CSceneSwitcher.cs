/*
 * Maps scene keys to other scene names while active, and is reached as a singleton found by object
 * name. Start fills a dictionary from the inspector pairs, so a repeated key throws there.
 * GetActualScene returns the key unchanged when the switcher is inactive or the key is unmapped.
 * Otherwise it returns the mapped name with the resource loader's context appended: key K mapped
 * to B with context X gives "BX".
 */
using UnityEngine;
using System.Collections.Generic;

namespace RALRENOR.Framework
{
	public class CSceneSwitcher : MonoBehaviour 
	{
		[System.Serializable]
		public class CRemappedScene
		{
			public string key;
			public string value;
		}
		
		Dictionary<string, string> m_SceneRemapper;
		
		public bool m_bActive;
		public CRemappedScene[] m_RemappedScenes;
		
		static CSceneSwitcher m_Inst;
		
		public static CSceneSwitcher instance
		{
			get
			{
				if (m_Inst == null)
				{
					GameObject obj = GameObject.Find ("_SceneSwitcher");
					if (obj != null)
					{
						m_Inst = obj.GetComponent<CSceneSwitcher>();
					}
				}
				return m_Inst;
			}
		}
		
		void Start()
		{
			m_SceneRemapper = new Dictionary<string, string>();
			foreach (CRemappedScene remapped in m_RemappedScenes)
			{
				m_SceneRemapper.Add (remapped.key, remapped.value);
			}
		}

		void OnDestroy()
		{
			m_SceneRemapper = null;
		}

		public string GetActualScene (string key)
		{
			if (!m_bActive)
			{
				return key;
			}
			if (m_SceneRemapper.ContainsKey(key))
            {
                return m_SceneRemapper[key] + CResourceLoader.instance.context;
            }
            return key;
		}
	}
}
