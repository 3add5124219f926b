using UnityEngine;

public class CFacebookSupport : MonoBehaviour {

    void Start() {
        // Leaves the object active, unlike CScienceAdsSupport, which disables itself.
        this.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update() {

    }
}
