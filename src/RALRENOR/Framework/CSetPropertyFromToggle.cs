/*
 * Binds the Toggle on this object to a boolean property: Awake shows the stored value, and later
 * toggle changes store and save it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RALRENOR.Framework
{
    public class CSetPropertyFromToggle : MonoBehaviour
    {
	    public CBaseProperty m_Property;

	    private Toggle m_Toggle;

	    private bool m_bInitializing;

	    void Awake()
	    {
		    m_Toggle = GetComponent<Toggle>();

		    if ( m_Toggle != null && m_Property != null )
		    {
			    // Guards against the change event raised by setting isOn, which would otherwise
			    // save the value just read.
			    m_bInitializing = true;

			    if ( m_Property.GetType() == typeof(CPropertyBool) )
			    {
				    m_Toggle.isOn = ((CPropertyBool)m_Property).Value;
			    }
			    m_bInitializing = false;
		    }
	    }

	    public void OnValueChanged(bool bVal)
	    {
		    if ( m_bInitializing )
			    return;

		    if ( m_Toggle != null && m_Property != null )
		    {
			    Debug.Log("Toggle:" + m_Toggle.isOn );
			    // Any property type other than CPropertyBool is ignored, though the log line above
			    // still runs.
			    if ( m_Property.GetType() == typeof(CPropertyBool) )
			    {
				    ((CPropertyBool)(m_Property)).Value = m_Toggle.isOn;
				    ((CPropertyBool)(m_Property)).Save();
			    }
		    }
	    }
    }
}
