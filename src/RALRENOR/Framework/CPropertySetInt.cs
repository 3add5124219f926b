/*
 * When UpdatePropertySet is called, writes the fixed m_Value into a referenced int property; any
 * other property type, or none, is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RALRENOR.Framework
{
    /// <summary>
    /// Only support int type
    /// </summary>
    public class CPropertySetInt : MonoBehaviour
    {

        #region Fields

        //---------------------------------------------------------------
        private ePropertyTypes m_Type = ePropertyTypes.INT;

        //---------------------------------------------------------------
        /// <summary>
        /// Property to be updated with
        /// </summary>
        public CBaseProperty m_RefProp;
        public int m_Value = 0;

        #endregion Fields

        /// <summary>
        /// Replaces the value rather than adding to it, so repeated calls keep it at m_Value.
        /// </summary>
        public void UpdatePropertySet()
        {
            if (m_RefProp is CPropertyInt)
            {
                    ((CPropertyInt)m_RefProp).Value = m_Value;
            }
        }
    }
}
