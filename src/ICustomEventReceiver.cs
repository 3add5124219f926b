/*
 * Declares a receiver of named custom events with a Vector3 origin that registers itself,
 * unregisters itself and reports its subscriptions.
 */
using UnityEngine;

public interface ICustomEventReceiver
{
    void CheckForIllegalCustomEvents();
    void ReceiveEvent(string customEventName, Vector3 originPoint);
    bool SubscribesToEvent(string customEventName);
    void RegisterReceiver();
    void UnregisterReceiver();
}
