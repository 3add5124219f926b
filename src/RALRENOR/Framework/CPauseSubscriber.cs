/*
 * Freezes this object's rigidbody during a game pause. On BEGIN_PAUSE it stores the velocity and
 * puts the body to sleep, and on RESUME it wakes the body and restores that velocity unless the
 * body is kinematic. Without a game manager the object deactivates itself. Without a rigidbody it
 * never subscribes.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
	public class CPauseSubscriber : MonoBehaviour 
	{
		Rigidbody m_Rigidbody; 
		Vector3 m_Vel;
		
		void Start () 
		{
            if (CServices.Instance.gameManager == null)
            {
                gameObject.SetActive(false);
                return;
            }

			
			m_Rigidbody = gameObject.GetComponent<Rigidbody>();
			if (m_Rigidbody != null)
			{
				CServices.Instance.gameManager.Subscribe(GameEvent.BEGIN_PAUSE, Handler_GamePause);
				CServices.Instance.gameManager.Subscribe(GameEvent.RESUME, Handler_GameResume);
			}
		}
		
		void Handler_GamePause (GameEventData eventData)
		{
			if (m_Rigidbody != null)
			{
				m_Vel = m_Rigidbody.velocity;
				m_Rigidbody.Sleep();
			}
		}
		
		void Handler_GameResume (GameEventData eventData)
		{
			if (m_Rigidbody != null)
			{
				m_Rigidbody.WakeUp ();
				if (!m_Rigidbody.isKinematic)
				{
					m_Rigidbody.velocity = m_Vel;
				}
			}
		}
		
		void OnDestroy()
		{
			if (CServices.Instance.gameManager != null)
			{
				CServices.Instance.gameManager.Unsubscribe(GameEvent.BEGIN_PAUSE, Handler_GamePause);
				CServices.Instance.gameManager.Unsubscribe(GameEvent.RESUME, Handler_GameResume);
			}
		}
	}
}
