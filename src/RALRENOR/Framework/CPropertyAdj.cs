/*
 * Adds m_Delta to an integer property, either once per OnClick or every frame when m_bEveryUpdate
 * is set; any other property type, or none, is left unchanged.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    /// <summary>
    /// Only support int type
    /// </summary>
    public class CPropertyAdj : MonoBehaviour
    {

        #region Fields

        //---------------------------------------------------------------
        public CBaseProperty m_RefProp;

        public float m_Delta;

        public bool m_bIgnorePause = false;

        public bool m_bEveryUpdate = false;
        #endregion Fields

        #region MonoBehaviour

        //---------------------------------------------------------------
        void Start()
        {

        }

        //---------------------------------------------------------------
        // Update is called once per frame
        void Update()
        {
            if (m_bEveryUpdate)
            {
                // CServices is read only when m_bIgnorePause is false; the delta is added per
                // frame, so the rate of change follows the frame rate.
                if (m_bIgnorePause == false && CServices.Instance.gameManager.IsPaused == true)
                {
                    return;
                }

                UpdateLabelWithPropertyValue(m_Delta);
            }
        }

        #endregion MonoBehaviour


        //---------------------------------------------------------------
        public void OnClick()
        {
            UpdateLabelWithPropertyValue(m_Delta);
        }

        //---------------------------------------------------------------
        /// <summary>
        /// Update label value
        /// </summary>
        private void UpdateLabelWithPropertyValue(float delta)
        {
            // The cast truncates toward zero, so a delta of 2.7 adds 2 and -1.5 subtracts 1; any
            // delta between -1 and 1 changes nothing.
            if (m_RefProp is CPropertyInt)
            {
                ((CPropertyInt)m_RefProp).Value += (int)delta;
            }
        }
    }
}
