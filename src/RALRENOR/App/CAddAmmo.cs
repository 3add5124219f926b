/*
 * Puts its assigned ammo at the front of the scene's lineup.
 */
using UnityEngine;

namespace RALRENOR.App
{
public class CAddAmmo : MonoBehaviour {

	public CAmmo m_Ammo;

	public void Add()
	{
		CAmmoLineup al=FindObjectOfType<CAmmoLineup>();
		al.AddAmmo(m_Ammo,true);
	}
}
}
