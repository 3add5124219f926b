/*
 * Activate awards the score item at the trap's local position as a points floater, then plays the
 * effect. The effect plays at m_TriggerLocation with no offset, or 10 units above the trap when no
 * location is set. Each part is skipped if its reference is unset.
 */
using RALRENOR.Framework;
using UnityEngine;

namespace RALRENOR.App {
    public class CTrap : MonoBehaviour
    {
        public string m_Id; 
        public CScoreItem m_ScoreItem; 
        public CGameEffect m_SFXItem; 
        public Transform m_TriggerLocation; 

        // Use this for initialization
        void Start () {
        }
        
        // Update is called once per frame
        void Update () {
        }

        public void Activate() {
            Debug.Log("Trap::Activate"); 

            if(m_ScoreItem != null) {
                m_ScoreItem.Collect(transform.localPosition, CFloater.eFloaterType.POINTS);  
            }

            if(m_SFXItem != null) {
                if(m_TriggerLocation == null) {
                    // The trap's own transform is passed with an upward offset of 10.
                    m_SFXItem.Activate(this.gameObject.transform, Vector3.up*10f, null);  
                } else {
                    m_SFXItem.Activate(m_TriggerLocation, Vector3.zero, null);  
                }
            }
        }
    }
}
