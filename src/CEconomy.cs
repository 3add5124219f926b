/*
 * A Unity component whose Start and Update hooks have empty bodies.
 */
using UnityEngine;

public class CEconomy : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
