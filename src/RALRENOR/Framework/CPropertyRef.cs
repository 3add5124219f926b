/*
 * Copies a property's value onto a Text or Toggle on the same GameObject every frame. Ints and
 * floats become formatted text, bools set the toggle, strings become text, and object properties
 * change nothing. With m_bOneTime set, updates stop after the first string has been written.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RALRENOR.Framework
{
    /// <summary>
    /// Reference a property to the given value
    /// </summary>
    public class CPropertyRef : MonoBehaviour
    {

        #region Fields

        //---------------------------------------------------------------
        /// <summary>
        /// Label property will be updated every frame
        /// </summary>
        private Text m_UIText;

        private Toggle m_UIToggle;

        private ePropertyTypes m_Type = ePropertyTypes.INT;

        //---------------------------------------------------------------
        /// <summary>
        /// Property to be updated with
        /// </summary>
        public CBaseProperty m_RefProp;

        //---------------------------------------------------------------
        /// <summary>
        /// Will only update only once if TRUE
        /// </summary>
        public bool m_bOneTime;
        private bool m_bDone = false;

        #endregion Fields


        #region MonoBehaviour

        //---------------------------------------------------------------
        void Start()
        {
            // Either lookup may find nothing; each branch below checks for the component it needs.
            m_UIText = GetComponent<Text>();
            m_UIToggle = GetComponent<Toggle>();
        }

        //---------------------------------------------------------------
        // Update is called once per frame
        void Update()
        {
            UpdateLabelWithPropertyValue();
        }

        #endregion MonoBehaviour


        //---------------------------------------------------------------
        /// <summary>
        /// Update label value
        /// </summary>
        private void UpdateLabelWithPropertyValue()
        {
            // Only the string branch sets m_bDone, so for int, float and bool properties
            // m_bOneTime has no effect and updating goes on every frame.
            if (m_bOneTime == true && m_bDone == true)
            {
                return;
            }

            if (m_RefProp is CPropertyInt)
            {
                if (m_UIText != null)
                {
                    // Groups digits with the current culture's separator and shows no decimals, so
                    // 1234567 shows as "1,234,567" in an English culture and 0 shows as "0".
                    m_UIText.text = ((CPropertyInt)m_RefProp).Value.ToString("#,##0");
                }
            }
            else if (m_RefProp is CPropertyFloat)
            {
                if (m_UIText != null)
                {
                    // Always shows two decimals, rounded: 3.14159 becomes "3.14".
                    m_UIText.text = ((CPropertyFloat)m_RefProp).Value.ToString("0.00");
                }
            }
            else if (m_RefProp is CPropertyBool)
            {
                if (m_UIToggle != null)
                {
                    m_UIToggle.isOn = ((CPropertyBool)m_RefProp).Value;
                }
            }
            else if (m_RefProp is CPropertyObject)
            {
            }
            else if (m_RefProp is CPropertyString)
            {
                if (m_UIText != null)
                {
                    m_UIText.text = ((CPropertyString)m_RefProp).Value.ToString();
                    // Marked done only when a Text exists, so a one-time string keeps being
                    // checked every frame until one is found.
                    m_bDone = true;
                }
            }
        }
    }
}
