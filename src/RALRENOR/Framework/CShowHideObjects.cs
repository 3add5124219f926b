/*
 * Every frame, sets each object in m_ObjectSet active or inactive to match a boolean property.
 * With no property assigned, it leaves the objects as they are.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
	public class CShowHideObjects : MonoBehaviour 
	{
		public CPropertyBool m_RefProperty;
		public GameObject[] m_ObjectSet;

		void Start () 
		{

		}
		
		void OnDestroy()
		{
		}

		void Update ()
		{
			if (m_RefProperty != null)
			{
				if (m_RefProperty.Value)
				{
					for (int i = 0; i < m_ObjectSet.Length; ++i)
					{
						m_ObjectSet[i].SetActive(true);
					}
				}
				else
				{
					for (int i = 0; i < m_ObjectSet.Length; ++i)
					{
						m_ObjectSet[i].SetActive(false);
					}
				}
			}
		}
	}
}
