/*
 * Each frame, writes every CZombieController found in the scene into this object's Text as
 * [name,localPosition] entries, joined with no separator. If Start found no Text, it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using RALRENOR.Framework;

namespace RALRENOR.App {
    public class CMiscDebug : MonoBehaviour
    {
        
        private Text pText; 

        // Use this for initialization
        void Start () {
                pText = GetComponent<Text>(); 
        }
        
        // Update is called once per frame
        void Update () {
            if( pText==null ) {
                return; 
            }

            // The string is rebuilt from empty every frame, so zombies that are gone drop out of
            // the list.
            CZombieController[] pZBs = FindObjectsOfType<CZombieController>(); 
            string outputData = string.Empty; 
            for(int i=0; i<pZBs.Length; i++) {
                outputData += "["+pZBs[i].name+","+pZBs[i].transform.localPosition+"]" ; 
            }
            pText.text = outputData; 
        }
    }

}
