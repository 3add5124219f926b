/*
 * Destroys its own GameObject on its first Update.
 */
using UnityEngine;

public class COneShotAudioFX : MonoBehaviour {

  public COneShotAudioFX()
  {
  }
 
  void Start()
  {

  }
	
  void Update ()
  {
    Destroy(gameObject);
  }
}
