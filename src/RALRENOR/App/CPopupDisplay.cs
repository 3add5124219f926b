using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
    /// <summary>
    /// Spawns the popup prefab under m_PopupSceneParent and fills in the heading and the first body
    /// line.
    /// </summary>
    public class CPopupDisplay : MonoBehaviour
    {
        //--------------------------------------------------------------
        #region Properties

        public GameObject m_PopupPrefab;
        public Transform m_PopupSceneParent;
        public string m_Heading;
        public string m_Body01;

        #endregion Properties


        //--------------------------------------------------------------
        #region MonoBehaviour

        // Use this for initialization
        void Start()
        {

        }

        //--------------------------------------------------------------
        // Update is called once per frame
        void Update()
        {

        }

        void OnDisable()
        {

        }

        #endregion MonoBehaviour



        //--------------------------------------------------------------
        #region Test Call

        public void OnClick()
        {
            Debug.Log("CPopupDialog::OnClick");

            GameObject pDialog = Instantiate(m_PopupPrefab, Vector2.zero, Quaternion.identity) as GameObject;
            // SetParent keeps the local scale, so the popup keeps its size on a scaled canvas; the
            // local position is reset next to put the popup on the parent's origin.
            pDialog.transform.SetParent(m_PopupSceneParent, false);
            pDialog.transform.localPosition = Vector3.zero;

            CPopupDialogue pPopup = pDialog.GetComponent<CPopupDialogue>();

            // A prefab without CPopupDialogue is still spawned, just left unconfigured.
            if (pPopup)
            {
                // Empty inspector strings keep the prefab's own text. When set, the matching prop
                // must be assigned on the prefab, since these lines do not check for null.
                if (!string.IsNullOrEmpty(m_Heading))
                {
                    pPopup.m_HeaderProp.Value = m_Heading;
                }

                if (!string.IsNullOrEmpty(m_Body01))
                {
                    pPopup.m_BodyProp01.Value = m_Body01;
                }

                // Lets DestroyPopup remove this instance after it closes.
                pPopup.destroyOnDeactivate = true;
            }

        }

        #endregion Test Call

    }
}
