/*
 * On Start it deactivates its own GameObject and logs that the SCIENCE_ADS_SUPPORT scripting
 * symbol must be defined in Player Settings.
 */
using UnityEngine;

public class CScienceAdsSupport : MonoBehaviour {

    void Start() {       

        this.gameObject.SetActive(false);
        Debug.Log("SCIENCE_ADS_SUPPORT is NOT defined! - Add SCIENCE_ADS_SUPPORT to your Player Settings (Scripting Defined Symbols");
    }

    // Update is called once per frame
    void Update() {

    }
}
