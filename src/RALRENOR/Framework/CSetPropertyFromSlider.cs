/*
 * Keeps the Slider on this object and the chosen property in step. A flag stops the slider's
 * change callback from writing back while Awake is still loading the stored value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RALRENOR.Framework
{
    /// Reads a CPropertyInt or CPropertyFloat into the slider on Awake and writes it back when OnValueChanged() is called

    public class CSetPropertyFromSlider : MonoBehaviour
    {
	    public CBaseProperty m_Property;

	    private Slider m_Slider;

	    private bool m_bInitializing;

	    void Awake()
	    {
		    m_Slider = GetComponent<Slider>();

		    if ( m_Slider != null && m_Property != null )
		    {
			    // Setting m_Slider.value can raise the slider's change event at once, and this
			    // flag makes OnValueChanged skip that echo.
			    m_bInitializing = true;

			    // The exact type must match, so a subclass of either property type leaves the
			    // slider at its default.
			    if ( m_Property.GetType() == typeof(CPropertyInt) )
			    {
				    m_Slider.value = ((CPropertyInt)m_Property).Value;
			    }
			    else if ( m_Property.GetType() == typeof(CPropertyFloat) )
			    {
				    m_Slider.value = ((CPropertyFloat)m_Property).Value;
			    }
			    m_bInitializing = false;
		    }
	    }

	    public void OnValueChanged()
	    {
		    if ( m_bInitializing )
			    return;

		    if ( m_Slider != null && m_Property != null )
		    {
			    // The int cast truncates toward zero, so a slider at 2.7 stores 2.
			    if ( m_Property.GetType() == typeof(CPropertyInt) )
			    {
				    ((CPropertyInt)(m_Property)).Value = (int)m_Slider.value;
				    ((CPropertyInt)(m_Property)).Save();
			    }
			    else if (m_Property.GetType() == typeof(CPropertyFloat))
			    {
				    ((CPropertyFloat)(m_Property)).Value = m_Slider.value;
			    }
		    }
	    }
    }
}
