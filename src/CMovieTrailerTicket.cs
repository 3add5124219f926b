/*
 * On Start it activates its GameObject and looks up a connection tester on the same object.
 * Selected hands that tester NoConnection and Connect as callbacks. Connect opens url in a Prime31
 * Android web view, and NoConnection shows a holo light alert.
 */
using UnityEngine;

public class CMovieTrailerTicket : MonoBehaviour {

    RALRENOR.Framework.CInternetConnectionTester internet;

    public string url = "http://www.movie-trailer.example/";


    void Start() {

        this.gameObject.SetActive(true);

        internet = GetComponent<RALRENOR.Framework.CInternetConnectionTester>();

        
    }

    // Update is called once per frame
    void Update() {

    }

    void Connect() {

        Debug.Log("Link to movie URL!");
        Prime31.EtceteraAndroid.showCustomWebView(url, false, false);                
                
    }

    static public void NoConnection() {
        Prime31.EtceteraAndroid.setAlertDialogTheme(Prime31.AlertDialogTheme.holo_light);
        Prime31.EtceteraAndroid.showAlert("NO INTERNET", "You need to be connected to the internet for this functionality.", "Okay");
    }

    public void Selected() {

        // internet stays null when Start finds no tester on this GameObject, and Selected then
        // does nothing.
        if (internet != null) {

            internet.ConnectBeforeDisplay(NoConnection,Connect);

        }            
    }

}
