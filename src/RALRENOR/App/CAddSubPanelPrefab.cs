/*
 * Keeps one instance of a sub-panel prefab as a child of this object, created on enable or start
 * and placed at the parent's local origin.
 */
using UnityEngine;

namespace RALRENOR.App {
	public class CAddSubPanelPrefab : MonoBehaviour {
		public GameObject m_SubPanelPrefab;
		GameObject m_SubPanelInst;

		// Use this for initialization
		void Start () {
			if(m_SubPanelInst == null)
			{
				AddSubPanel();
			}
		}

		void OnEnable()
		{
			AddSubPanel();
		}

		void AddSubPanel()
		{
			// The null check on the instance means the OnEnable and Start calls create it only
			// once; RemoveSubPanel clears the reference so a later enable builds it again.
			if(m_SubPanelPrefab != null && m_SubPanelInst == null)
			{
				m_SubPanelInst = Instantiate(m_SubPanelPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				m_SubPanelInst.transform.SetParent(transform, false);
				m_SubPanelInst.transform.localPosition = Vector3.zero;
			}
		}

		void RemoveSubPanel()
		{
			if(m_SubPanelInst != null)
			{
				if(Application.isPlaying){
					Destroy(m_SubPanelInst);
				}
				else{
					DestroyImmediate(m_SubPanelInst);
				}
				
				m_SubPanelInst = null;
			}
		}

		// Update is called once per frame
		void Update () {
		
		}
	}
}
