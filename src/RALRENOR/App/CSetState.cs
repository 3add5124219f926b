/*
 * Sets a shared boolean property to m_bDefault when the object wakes, if a property is assigned.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App {
public class CSetState : MonoBehaviour
{
	public CPropertyBool	m_PausePropertyRef;
	public bool m_bDefault = false;

	void Awake()
	{
		if (m_PausePropertyRef)
			m_PausePropertyRef.Value = m_bDefault;
	}
}

} // RALRENOR.App namespace
