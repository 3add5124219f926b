/*
 * Declares a component whose OnEnable and OnDisable bodies are empty.
 */
namespace RALRENOR.App
{
	using UnityEngine;


	public class CLoseLevel : MonoBehaviour 
	{
		private void OnEnable() 
		{

		}

		private void OnDisable()
		{
		}
	}
}
