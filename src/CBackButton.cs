using UnityEngine;
using System; 

/// <summary>
/// Escape either quits (when bSceneTransition is false) or loads sceneName. sceneName defaults to
/// null, so the transition branch needs it set in the inspector.
/// </summary>
public class CBackButton : MonoBehaviour {
    public bool bSceneTransition = false; 
    public string sceneName = null; 
	// Use this for initialization
	void Start () 
	{
       // The alert's button handler is the same ExitApp, so any alert button titled "Yes" quits
       // the app. The handler is removed on destroy.
       Prime31.EtceteraAndroidManager.alertButtonClickedEvent += ExitApp;
	}

	void OnDestroy()
	{
       Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= ExitApp;
	}
	
	// Update is called once per frame
	void Update () 
	{
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log( this.GetType() + "KeyCode.Escape");

            if(!this.bSceneTransition)
            {
                // Escape skips the confirmation alert and quits immediately by passing "Yes"
                // directly.
                ExitApp("Yes"); 
            }
            else
            {
                Application.LoadLevel(this.sceneName); 
            }
            
        }
    }

    void ExitApp(String value)
    {
        Debug.Log("ExitApp::" + value); 
        if(value.CompareTo("Yes") == 0)
        {
            Application.Quit(); 
        }
    }
}
