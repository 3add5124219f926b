using UnityEngine;

namespace RALRENOR.Framework
{
	public class CSpawnPrefabResource : MonoBehaviour 
	{
		public string m_ResourceName;
		GameObject m_PrefabInst;
		
		void Awake()
		{
		}

		void Start ()
		{
			if (!string.IsNullOrEmpty(m_ResourceName))
			{
				// The loaded prefab is instantiated; the copy is renamed and kept across loads.
				m_PrefabInst = CResourceLoader.instance.Load<GameObject>(m_ResourceName) as GameObject;
				if (m_PrefabInst != null)
				{
					m_PrefabInst = Instantiate(m_PrefabInst) as GameObject;
					m_PrefabInst.name = m_ResourceName;
					DontDestroyOnLoad(m_PrefabInst);
				}
				else
				{
					Debug.Log ("Unable to Load " + m_ResourceName);
				}
			}
		}
	}
}
