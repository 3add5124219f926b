using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App {
	/// <summary>
	/// Has no behaviour; it exists only as a component attached to the object.
	/// </summary>
	public class CBackpackButton : MonoBehaviour {

		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
	
		}
	}
}
