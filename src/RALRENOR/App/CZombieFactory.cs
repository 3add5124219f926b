/*
 * Declares an empty component built on the framework's RALRENORMonoBehaviour base.
 */
using RALRENOR.Framework;
using UnityEngine;

namespace RALRENOR.App
{
	public class CZombieFactory : RALRENORMonoBehaviour
	{
	}
}
