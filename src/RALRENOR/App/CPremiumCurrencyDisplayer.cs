using UnityEngine;
using System.Collections;
using RALRENOR.Framework;

namespace RALRENOR.App {
    /// <summary>
    /// Briefly shows the store's brain counter whenever the referenced int property changes.
    /// </summary>
    public class CPremiumCurrencyDisplayer : MonoBehaviour
    {
        public CBaseProperty m_RefProp;
        public CStoreScreen m_pStoreScreen;

        private bool bIsSubscribed = false;
        private bool m_bMoreBrains = false;

        // Use this for initialization
        void Start () {
        }

        /// <summary>
        /// Awake and OnEnable both subscribe, and bIsSubscribed stops the handler being added
        /// twice. m_RefProp must actually be a CPropertyInt or the cast throws.
        /// </summary>
        void Awake() {
            Subscribe();
        }

        void OnEnable() {
            Subscribe();
            if(m_bMoreBrains) StartCoroutine(MoreBrains());
        }

        private void Subscribe() {
            if(m_RefProp != null && !bIsSubscribed) {
                bIsSubscribed = true;
                ((CPropertyInt)m_RefProp).Subscribe(ValueChanged);
            }
        }

        void OnDisable() {
            // The unsubscribe on disable pairs with the OnEnable subscribe, so re-enabling
            // re-subscribes.
            if(m_RefProp != null && bIsSubscribed) {
                ((CPropertyInt)m_RefProp).Unsubscribe(ValueChanged);
                bIsSubscribed = false;
            }
        }

        public void ValueChanged(CProperty<int> pProp) {
            Debug.Log("Currency Changed -> Show Currency");

            // Changes that arrive while the counter is already showing are coalesced; the 3 second
            // window is not restarted.
            if(!m_bMoreBrains) {
                m_bMoreBrains = true;
                StartCoroutine(MoreBrains());
            }
        }

        private IEnumerator MoreBrains() {
            if(m_pStoreScreen != null) {
                m_pStoreScreen.ShowBrainCounter(false);
            }

            // If the object is disabled during this wait, Unity stops the coroutine; m_bMoreBrains
            // stays true, so OnEnable runs it again to hide the counter and clear the flag.
            yield return new WaitForSeconds(3f);

            if(m_pStoreScreen != null) {
                m_pStoreScreen.HideBrainCounter();
            }

            m_bMoreBrains = false;
        }

        // Update is called once per frame
        void Update () {
        }
    }
}
