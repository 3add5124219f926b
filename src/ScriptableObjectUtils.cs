/*
 * Holds a generic helper constrained to ScriptableObject types.
 */
using UnityEngine;

public static class ScriptableObjectUtils
{
	public static void CreateAsset<T>() where T : ScriptableObject {
	}
}
