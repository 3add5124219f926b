/*
 * Flips a referenced bool property each time UpdatePropertyToggle is called; any other property
 * type, or none, is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RALRENOR.Framework
{
    /// <summary>
    /// Toggle boolean only
    /// </summary>
    public class CPropertyToggle : MonoBehaviour
    {
        #region Fields

        //---------------------------------------------------------------
        private ePropertyTypes m_Type = ePropertyTypes.INT;

        //---------------------------------------------------------------
        /// <summary>
        /// Property to be updated with
        /// </summary>
        public CBaseProperty m_RefProp;
        #endregion Fields

        /// <summary>
        /// Reads and then writes the property, so two calls in one frame return it to where it
        /// started.
        /// </summary>
        public void UpdatePropertyToggle()
        {
            if (m_RefProp is CPropertyBool)
            {
                ((CPropertyBool)m_RefProp).Value = !((CPropertyBool)m_RefProp).Value;
            }
        }
    }
}
