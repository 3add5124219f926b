/*
 * Forwards an Animator event to the avatar manager's AvatarDamage call.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.Framework
{
	public class CAvatarEvents : MonoBehaviour
	{
		public void EVENT_AvatarDamage()
		{
			CServices.Instance.avatarManager.AvatarDamage ();
		}
	}
}
