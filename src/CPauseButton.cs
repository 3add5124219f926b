/*
 * Pressing Escape pauses by running this object's CNavigation click and then its CPropertySetBool
 * update. This is skipped while any object in m_DisableBackButtonIfEnabled is active or any active
 * CPopupDialogue is found.
 */
using UnityEngine;
using RALRENOR.Framework;

public class CPauseButton : MonoBehaviour {
    public GameObject[] m_DisableBackButtonIfEnabled;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
        bool bBlocked = false;
        // Blocker objects are checked every frame. Every entry must be assigned, because each one
        // is read for activeSelf.
        for(int i = 0; i < m_DisableBackButtonIfEnabled.Length; i++)
        {
            if(m_DisableBackButtonIfEnabled[i].activeSelf)
            {
                bBlocked = true;
            }
        }

        if(!bBlocked && Input.GetKeyDown(KeyCode.Escape))
        {
            //an open popup keeps the back button from pausing
            foreach(CPopupDialogue pDialogue in FindObjectsOfType<CPopupDialogue>())
            {
                if(pDialogue.gameObject.activeSelf)
                {
                    bBlocked = true;
                }
            }

            if(!bBlocked)
            {
                Debug.Log( this.GetType() + "KeyCode.Escape");

                // Both components must be on this same object. The navigation click runs before
                // the property update.
                CNavigation pNavigation = GetComponent<CNavigation>();
                pNavigation.OnClick();

                CPropertySetBool pPropertySet = GetComponent<CPropertySetBool>();
                pPropertySet.UpdatePropertySet();
            }
        }
    }
}
