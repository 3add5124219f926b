/*
 * A Unity component in the framework namespace with no members.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
	public class CAnalyticsUI : MonoBehaviour
	{
	}
}
