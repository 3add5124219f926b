/*
 * Sets a target bool property to true whenever the watched property is set to m_Value. It never
 * sets the target back to false, and nothing happens before the first set after Start.
 */
using System;
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CPropertyBoolSubscriber : MonoBehaviour {
        public CPropertyBool m_RefProperty;

        public bool m_Value;

        public CPropertyBool m_TgtProperty;
        
        void Start()
        {
            if( m_RefProperty != null && m_TgtProperty != null )
            {
                m_RefProperty.Subscribe(PropertyWatcher);
            }
        }

        void OnDestroy()
        {
            if( m_RefProperty != null )
            {
                m_RefProperty.Unsubscribe(PropertyWatcher);
            }
        }

        void PropertyWatcher(CProperty<bool> pProp) {
            if ( pProp.Value == m_Value ) {
                m_TgtProperty.Value = true;
            }
        }

    }
}
