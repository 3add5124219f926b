/*
 * When UpdatePropertySet is called, writes the fixed m_Value into a referenced bool property; any
 * other property type, or none, is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RALRENOR.Framework
{
    /// <summary>
    /// Only support boolean type
    /// </summary>
    public class CPropertySetBool : MonoBehaviour
    {

        #region Fields

        //---------------------------------------------------------------
        private ePropertyTypes m_Type = ePropertyTypes.INT;

        //---------------------------------------------------------------
        /// <summary>
        /// Property to be updated with
        /// </summary>
        public CBaseProperty m_RefProp;
        public bool m_Value = false;

        #endregion Fields

        /// <summary>
        /// Setting the same value twice leaves the property as it was, unlike a toggle.
        /// </summary>
        public void UpdatePropertySet()
        {
            if (m_RefProp is CPropertyBool)
            {
                    ((CPropertyBool)m_RefProp).Value = m_Value;
            }
        }
    }
}
