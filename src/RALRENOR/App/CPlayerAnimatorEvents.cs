/*
 * Forwards the weaponAppear animation event to the CWeaponControl on this object or a parent.
 */
using UnityEngine;

namespace RALRENOR.App
{
	public class CPlayerAnimatorEvents : MonoBehaviour
	{
		CWeaponControl _weaponControl = null;

		void Start()
		{
			_weaponControl = gameObject.GetComponentInParent<CWeaponControl> ();
		}

		public void weaponAppear()
		{
			_weaponControl.weaponAppear ();
		}
	}
}
