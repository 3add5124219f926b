/*
 * Creates a copy of a prefab in Awake as a child of this object, gives it the prefab's name, and
 * destroys that copy when this object is destroyed.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
	public class CSpawnPrefabChild : MonoBehaviour 
	{
		public GameObject m_Prefab;
		GameObject m_PrefabInst;

		void Awake()
		{
			if (m_Prefab != null)
			{
				m_PrefabInst = Instantiate(m_Prefab) as GameObject;
				m_PrefabInst.transform.SetParent(this.transform);
                m_PrefabInst.name = m_Prefab.name;
			}
		}
		
		void OnDestroy()
		{
			if (m_PrefabInst != null)
			{
				Destroy (m_PrefabInst);
				m_PrefabInst = null;
			}
		}
	}
}
