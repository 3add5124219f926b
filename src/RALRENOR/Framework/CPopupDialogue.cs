/*
 * Runs a popup with a header, body text, an optional close icon and up to three buttons. Start
 * hides every button, then shows and places them according to m_Buttons, and Configure fills the
 * text properties. Callers register a listener and an object per button with Subscribe.
 * PopupButtonA, B and C and PopupClose then call those listeners with the popup and that object.
 * Closing either plays the CPopupTransition hide animation or calls DestroyPopup at once, which
 * drops the listeners, deactivates the object and, when destroyOnDeactivate is set, destroys it.
 */
using System;
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CPopupDialogue : MonoBehaviour
    {
        //--------------------------------------------------------------
        #region Delegates

        public delegate void OnButtonClicked(CPopupDialogue pPopup, UnityEngine.Object pProp);

        #endregion Delegates


        //--------------------------------------------------------------
        #region Enum
        public enum eCallbackAction { Enabled, Disabled }
        /// <summary>
        /// TRIPLE has the value 3, which Awake uses to size the listener arrays.
        /// </summary>
        public enum eButtonStyle { NONE, SINGLE, DOUBLE, TRIPLE }

        #endregion Enum


        #region Fields
        //--------------------------------------------------------------
	    #region Public

        // Details content
        public CPropertyString m_HeaderProp;
        public CPropertyString m_BodyProp01;
        public CPropertyString m_BodyProp02;
        public CPropertyString m_BodyProp03;
        public CPropertyString m_IconProp;

        // Button contnet
        public CPropertyString m_ButtonAProp;
        public CPropertyString m_ButtonBProp;
        public CPropertyString m_ButtonCProp;

        // Ref Prefabs
        public eButtonStyle m_Buttons = eButtonStyle.NONE;
        /// <summary>
        /// Entries 0 to 2 are the objects of buttons A to C, and each entry's local position is
        /// also a slot another button can be moved to, so TRIPLE needs at least three entries.
        /// </summary>
        public Transform[] m_ButtonPositions;

        // Optional Properties
        public bool m_bHasHeader;
        public bool m_bHasCloseIcon = false;
        #endregion Public


        //--------------------------------------------------------------
        #region Private
        // Delegate functions
        OnButtonClicked[] ListenersDelegate;
        /// <summary>
        /// One object per listener slot; it is passed back to that slot's listeners when they fire.
        /// </summary>
        UnityEngine.Object[] m_Objects;    // Gameobject or Property object; Pass the object the delegate function will need
        private bool m_bDestroyOnDeactivate;

        #endregion Private

        #endregion Fields


        //--------------------------------------------------------------
        #region MonoBehaviour

        void Awake()
        {
            // Four slots: 0 to 2 for buttons A to C, and the last one, index 3, for the close
            // action.
            ListenersDelegate = new OnButtonClicked[(int)CPopupDialogue.eButtonStyle.TRIPLE + 1];
            m_Objects = new UnityEngine.Object[(int)CPopupDialogue.eButtonStyle.TRIPLE + 1];
        }

	    // Use this for initialization
	    void Start ()
	    {
            // Turn off all buttons

            HideAllButtons();

            // Setup Popup setting

            ShowHeader(m_bHasHeader);
            ShowCloseIcon(m_bHasCloseIcon);

            // With NONE, no button reappears. Each slot's position is read before any later button
            // moves there: in DOUBLE, button 0 takes entry 1's position before button 1 moves, so
            // swapping the two calls would put both buttons on entry 2's spot.
            switch (m_Buttons)
            {
                case eButtonStyle.SINGLE:
                    ShowButtonAtPosition(0, 2); // Middle position
                    break;
                case eButtonStyle.DOUBLE:
                    ShowButtonAtPosition(0, 1); // Left
                    ShowButtonAtPosition(1, 2); // Right
                    break;
                case eButtonStyle.TRIPLE:
                    ShowButtonAtPosition(0, 0);
                    ShowButtonAtPosition(1, 1);
                    ShowButtonAtPosition(2, 2);
                    break;
            }
	    }

        #endregion MonoBehaviour

        //--------------------------------------------------------------
        #region Methods
        //--------------------------------------------------------------

	    #region Public

        /// <summary>
        /// Subscribe a delegate function. (Like an observer registration)
        /// </summary>
        /// <param name="index"></param>
        /// <param name="listener"></param>
        public void Subscribe(int index, OnButtonClicked listener, UnityEngine.Object pObj)
        {
            // An index of -1 maps to the last slot, 3, so the listener fires on close rather than
            // on a button.
            if (index == -1)
            {
                index = ListenersDelegate.Length - 1; // Make it as close button
            }

            // Listeners combine, so several can share a slot, but the slot keeps only the last
            // object passed in.
            ListenersDelegate[index] += listener;

            m_Objects[index] = pObj;
        }


        //--------------------------------------------------------------
        /// <summary>
        /// Unsubscribe the delegate function
        /// </summary>
        /// <param name="index"></param>
        /// <param name="listener"></param>
        public void Unsubscribe(int index, OnButtonClicked listener)
        {
            ListenersDelegate[index] -= listener;
            // Clears the slot's object even if other listeners on that slot remain.
            m_Objects[index] = null;
        }

        //--------------------------------------------------------------
        /// <summary>
        /// Configure the popup dialogue
        /// </summary>
        /// <param name="header"></param>
        /// <param name="body01"></param>
        /// <param name="body02"></param>
        /// <param name="buttonA"></param>
        /// <param name="buttonB"></param>
        /// <param name="buttonC"></param>
        public void Configure(string header, string body01, string body02, string buttonA, string buttonB, string buttonC)
        {
            // Null properties are skipped, so a prefab that lacks a given text field still
            // configures.
            SetTextProperty(m_HeaderProp, header);
            SetTextProperty(m_BodyProp01, body01);
            SetTextProperty(m_BodyProp02, body02);
            // This overload has no third body text, so that field is blanked rather than left
            // holding older text.
            SetTextProperty(m_BodyProp03, string.Empty);

            SetTextProperty(m_ButtonAProp, buttonA);
            SetTextProperty(m_ButtonBProp, buttonB);
            SetTextProperty(m_ButtonCProp, buttonC);
        }

        public void Configure(string header, string body01, string body02, string body03, string buttonA, string buttonB, string buttonC)
        {
            SetTextProperty(m_HeaderProp, header);
            SetTextProperty(m_BodyProp01, body01);
            SetTextProperty(m_BodyProp02, body02);
            SetTextProperty(m_BodyProp03, body03);

            SetTextProperty(m_ButtonAProp, buttonA);
            SetTextProperty(m_ButtonBProp, buttonB);
            SetTextProperty(m_ButtonCProp, buttonC);
        }

	    #endregion Public


        //--------------------------------------------------------------
        #region Private
        private void SetTextProperty(CPropertyString pProp, string txt)
        {
            if (pProp != null)
            {
                pProp.Value = txt;
            }
        }

        private void ShowCloseIcon(bool bIsVisible)
        {
            // Found by child name; if the lookup yields null, ShowElement changes nothing.
            GameObject piCon = this.gameObject.GetChildGameObject("Button_CLOSE");
            ShowElement(piCon, bIsVisible);
        }

        private void ShowHeader(bool bIsVisible)
        {
            GameObject header = this.gameObject.GetChildGameObject("Panel_Header");
            ShowElement(header, bIsVisible);
        }

        private void HideAllButtons()
        {
            // Loop thru all the buttons

            for (int i = 0; i < m_ButtonPositions.Length; i++)
            {
                // Runs before the style switch in Start, so entries that the chosen style does not
                // use stay hidden.
                ShowElement(m_ButtonPositions[i].gameObject, false);
            }
        }

        private void ShowElement(GameObject pObj, bool bShow)
        {
            if (pObj != null)
            {
                pObj.SetActive(bShow);
            }
        }

        private void ShowButtonAtPosition(int buttonId, int posId)
        {
            // Get buttons and positions

            GameObject button = m_ButtonPositions[buttonId].gameObject;
            Transform pos = m_ButtonPositions[posId];

            // Only the local position is copied; the button keeps its own rotation and scale.
            button.transform.localPosition = pos.localPosition;

            // Show button

            ShowElement(button, true);
        }

        #endregion Private

	    #endregion Methods


        //--------------------------------------------------------------
        #region Debug

	    // Update is called once per frame
	    void Update ()
	    {
	        // Escape closes the popup through PopupClose, which also fires the close listeners.
	        if (Input.GetKeyDown(KeyCode.Escape))
	        {
                Debug.Log(this.GetType() + "KeyCode.Escape");
	            PopupClose();
	        }
	    }

        #endregion Debug



        //--------------------------------------------------------------
        #region PopupEvents

        public void PopupClose()
        {
            // Closing with no argument always fires the close listeners.
            PopupClose(eCallbackAction.Enabled);
        }

        //--------------------------------------------------------------
        /// <summary>
        /// Fire up the observer event on the closing button
        /// </summary>
        public void PopupClose(eCallbackAction eCallack)
        {
            // With Disabled, the close listeners are skipped, but the popup still closes.
            if (eCallack == eCallbackAction.Enabled)
            {
                // invoke the delegate closing button's function

                int index = ListenersDelegate.Length - 1;

                if (ListenersDelegate[index] != null)
                {
                    ListenersDelegate[index](this, m_Objects[index]);
                }
            }

            // Close the dialogue box

            CPopupTransition pTransition = GetComponent<CPopupTransition>();

            if (pTransition != null)
            {
                // This path does not call DestroyPopup; the popup stays active until DestroyPopup
                // is called once the transition is over.
                pTransition.Hide();
            }
            else
            {
                DestroyPopup();
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Call this after the popup transition is over
        /// </summary>
        public void DestroyPopup()
        {
            // After this the listener arrays are null, so the popup is deactivated and gets no
            // more button or close calls.
            ListenersDelegate = null;
            m_Objects = null;
            this.gameObject.SetActive(false);

            // When false, the deactivated GameObject is left in place.
            if (destroyOnDeactivate == true)
            {
                // Destroy takes effect at the end of the frame, after the deactivation above.
                GameObject.Destroy(this.gameObject);
            }
        }

        //--------------------------------------------------------------
        /// <summary>
        /// Fire up the observer event for Button A
        /// </summary>
        public void PopupButtonA()
        {
            Debug.Log("ButtonA");

            // Slot 0 belongs to button A; nothing happens when no listener is subscribed there.
            if (ListenersDelegate[0] != null)
            {
                ListenersDelegate[0](this, m_Objects[0]);
            }
        }
        //--------------------------------------------------------------
        public void PopupButtonB()
        {
            Debug.Log("ButtonB");

            if (ListenersDelegate[1] != null)
            {
                ListenersDelegate[1](this, m_Objects[1]);
            }
        }
        //--------------------------------------------------------------
        public void PopupButtonC()
        {
            Debug.Log("ButtonC");

            if (ListenersDelegate[2] != null)
            {
                ListenersDelegate[2](this, m_Objects[2]);
            }
        }

        public bool destroyOnDeactivate
        {
            // Defaults to false, so DestroyPopup only deactivates the popup unless a caller sets
            // this.
            get { return m_bDestroyOnDeactivate; }
            set { m_bDestroyOnDeactivate = value; }
        }
        #endregion PopupEvents
    }
}
