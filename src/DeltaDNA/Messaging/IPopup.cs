/*
 * Declares a popup that is prepared from a configuration dictionary, shown and closed, with events
 * named for before and after prepare, before show, and around close. Dismiss and Action carry
 * PopupEventArgs and pair with OnDismiss and OnAction.
 */
using System;
using System.Collections.Generic;

namespace DeltaDNA.Messaging
{
    public interface IPopup
    {
        event EventHandler BeforePrepare;
        event EventHandler AfterPrepare;
        event EventHandler BeforeShow;
        event EventHandler BeforeClose;
        event EventHandler AfterClose;
        event EventHandler<PopupEventArgs> Dismiss;
        event EventHandler<PopupEventArgs> Action;
        void Prepare(Dictionary<string, Object> configuration);
        void Show();
        void Close();
        void OnDismiss(PopupEventArgs eventArgs);
        void OnAction(PopupEventArgs eventArgs);
    }
}
