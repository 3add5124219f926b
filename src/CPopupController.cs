using UnityEngine;

/// <summary>
/// Stores whether this popup is active in a PlayerPrefs flag, so code without a reference to it can
/// check.
/// </summary>
public class CPopupController : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	void OnEnable()
	{
		// Readers must use this exact key. It is 1 while the popup is enabled and 0 once it is
		// disabled.
		PlayerPrefs.SetInt("POPUP_VISBLE", 1);
	}
	
	void OnDisable()
	{
		PlayerPrefs.SetInt("POPUP_VISBLE", 0);
	}

}
