// Stand-in for Colorful's CC_Grayscale camera effect: holds its amount, renders nothing.

using UnityEngine;

public class CC_Grayscale : MonoBehaviour
{
	/// <summary>
	/// 0 leaves colours as they are, 1 is fully grey.
	/// </summary>
	public float amount = 1f;
}
