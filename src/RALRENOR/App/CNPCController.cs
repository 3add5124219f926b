/*
 * Declares an empty MonoBehaviour in the app namespace with no behaviour of its own.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
	public class CNPCController : MonoBehaviour 
	{
		
	}
}
