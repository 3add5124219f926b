/*
 * Start-up helpers: CAppConfig creates the lifetime metrics once, and CLevelInfoScreen resets a
 * shared boolean property when its object wakes.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App {
//---------------------------------------------------
public class CAppConfig : MonoBehaviour
{
	void Awake()
	{	
		Debug.Log("CAppConfig::Start()");

		// Initialize all Metrics (Flags, Counters, Values)
		if( CServices.Instance.metrics.DoesFlagExist( "FLAG_FirstTimeRun" ) )
		{
			Debug.Log("Second Time...");

		}
		else
		{
			Debug.Log("Add a whole bunch of Lifetime properties...");
			// The flag is written together with the counters, so on any later run the check above
			// finds it and leaves the existing totals untouched.
			CServices.Instance.metrics.SetFlag(		"FLAG_FirstTimeRun", true );
			CServices.Instance.metrics.SetCounter( 	"LifetimeZombiesKilled", 0 );		
			CServices.Instance.metrics.SetCounter( 	"LifetimeRoundsFired", 0 );
			CServices.Instance.metrics.SetCounter( 	"LifetimeNPCSaved", 0 );	
			CServices.Instance.metrics.SetCounter( 	"LifetimeNPCKilled", 0 );	
			CServices.Instance.metrics.SetCounter( 	"LifetimeSessions", 0 );		

		}
	}
}

//---------------------------------------------------
public class CLevelInfoScreen : MonoBehaviour
{
	public CPropertyBool	m_PausePropertyRef;
	
	public bool m_bDefault = false;

	void Awake()
	{
		// Without a property reference, nothing is changed.
		if (m_PausePropertyRef)
			m_PausePropertyRef.Value = m_bDefault; 
	}
}


}
