/*
 * Spawns floaters on request. Start stores this component in a static field along with the main
 * camera, so the static calls work only after Start has run. CreateFloater forwards to the stored
 * instance, which picks the first prefab whose CFloater type matches, parents it here, places it
 * at the screen point of a world position and can write a points number into its text.
 * GetBackpackPos and GetPowerupsPos supply the second-leg targets that CFloater reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RALRENOR.App
{
    public class CFloaterManager : MonoBehaviour
    {
        [HideInInspector]
        public Camera m_Camera3D;

        [SerializeField]
        public Transform m_Backpack;

        [SerializeField]
        public RectTransform m_Powerups;

        [SerializeField]
        public Transform m_ItemCollectedPanel;

        [SerializeField]
        public GameObject[] m_FloaterPrefabs;

        private static CFloaterManager _inst;

        private void Start()
        {
            this.m_Camera3D = Camera.main;
            CFloaterManager._inst = this;
        }

        private void AddFloaterAt(Vector3 worldPos, CFloater.eFloaterType floaterType, int pts = -1)
        {
            for (int i = 0; i < this.m_FloaterPrefabs.Length; i++)
            {
                if (this.m_FloaterPrefabs[i].GetComponent<CFloater>().m_Type == floaterType)
                {
                    GameObject floaterObject = UnityEngine.Object.Instantiate(this.m_FloaterPrefabs[i]) as GameObject;
                    floaterObject.transform.SetParent(base.transform);
                    CFloater floater = floaterObject.GetComponent<CFloater>();
                    // The screen-pixel point is passed as the floater's world position.
                    Vector3 start = this.m_Camera3D.WorldToScreenPoint(worldPos);
                    floater.SetPosition(start);
                    // With pts at zero or below, including the default -1, the prefab's text is
                    // left unchanged.
                    if (pts > 0)
                    {
                        Text ptsText = floaterObject.GetComponentInChildren<Text>();
                        if (ptsText != null)
                        {
                            ptsText.text = pts.ToString();
                        }
                    }
                    return;
                }
            }
            // With no matching prefab, nothing is spawned.
            Debug.LogError("COULDN'T FIND FLOATER: " + floaterType);
        }

        public static void CreateFloater(Vector3 worldPos, CFloater.eFloaterType floaterType, int pts = -1)
        {
            CFloaterManager._inst.AddFloaterAt(worldPos, floaterType, pts);
        }

        public static Vector3 GetBackpackPos()
        {
            return _inst.m_Backpack.localPosition;
        }

        public static Vector3 GetPowerupsPos()
        {
			Debug.Log("_inst.m_Powerups.position; = "+_inst.m_Powerups.position);
			Debug.Log("_inst.m_Powerups.localPosition; = "+_inst.m_Powerups.localPosition);
			Vector3 posup=_inst.m_Powerups.localPosition;
			// Targets 50 units below the powerups' local position.
			posup.y-=50;
			return posup;
        }
    }
}
