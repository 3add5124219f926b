using UnityEngine;
using System.Collections;

/// <summary>
/// Polls every half second and removes or hides this object once no child particle system is alive
/// (holding live particles or still to emit them).
/// </summary>
public class CAutoDestroyParticles : MonoBehaviour 
{
	public bool m_OnlyDeactivate = false;

	ParticleSystem[] _ps;

	void OnEnable()
	{
		// Children are gathered on each enable, so systems added while inactive are picked up when
		// it is reused.
		_ps = GetComponentsInChildren<ParticleSystem>();
		StartCoroutine(CheckIfAlive ());
	}
	
	IEnumerator CheckIfAlive ()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.5f);

			bool anyAlive = false;
			for(int i = 0; i < _ps.Length && !anyAlive; ++i)
			{
				if (_ps[i].IsAlive())
				{
					anyAlive = true;
				}
			}

			if(!anyAlive)
			{
				if (m_OnlyDeactivate)
				{
					gameObject.SetActive(false);
				}
				else
				{
					Destroy(gameObject);
				}

				// Stops the loop so a deactivated object starts a fresh check on its next enable.
				break;
			}
		}
	}
}
