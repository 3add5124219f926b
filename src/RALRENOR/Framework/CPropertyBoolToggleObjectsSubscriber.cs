/*
 * Mirrors a bool property onto GameObjects. On each notification, the m_ActivateOnTrue objects
 * take the property's value as their active state and the m_ActivateOnFalse objects take its
 * inverse, skipping null entries. For example, true activates the first group and deactivates the
 * second.
 */
using System;
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CPropertyBoolToggleObjectsSubscriber : MonoBehaviour {
        public CPropertyBool m_RefProperty;

        public GameObject[] m_ActivateOnTrue;
        public GameObject[] m_ActivateOnFalse;

        void Start()
        {
            if( m_RefProperty != null )
            {
                m_RefProperty.Subscribe(PropertyWatcher);
                // Applies the current value once at start, because a notification only comes on
                // the next set.
                PropertyWatcher(m_RefProperty);
            }
        }

        void OnDestroy()
        {
            if( m_RefProperty != null )
            {
                m_RefProperty.Unsubscribe(PropertyWatcher);
            }
        }

        void PropertyWatcher(CProperty<bool> pProp) 
        {
            for( int i = 0; i < m_ActivateOnTrue.Length; i++ )
            {
                if( m_ActivateOnTrue[i] != null )
                {
                    m_ActivateOnTrue[i].SetActive(pProp.Value);
                }
            }
            
            for( int i = 0; i < m_ActivateOnFalse.Length; i++ )
            {
                if( m_ActivateOnFalse[i] != null )
                {
                    m_ActivateOnFalse[i].SetActive(!pProp.Value);
                }
            }
        }
    }
}
