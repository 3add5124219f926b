/*
 * Holds a shared pause flag true every frame while enabled, and sets it false when disabled or
 * destroyed.
 */
namespace RALRENOR.App
{
	using UnityEngine;
	using RALRENOR.Framework;

	public class CPauseGame : MonoBehaviour 
	{
		public CPropertyBool	m_GamePausedFlag;

		void OnEnable () 
		{
		}

		void Update ()
		{
			m_GamePausedFlag.Value = true;
		}

		void OnDestroy()
		{
			m_GamePausedFlag.Value = false;
		}

		void OnDisable () 
		{
			m_GamePausedFlag.Value = false;
		}
	}
}
