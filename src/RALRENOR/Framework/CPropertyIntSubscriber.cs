/*
 * Sets a target bool property to true whenever the watched int property is set to exactly m_Value,
 * such as 10 when m_Value is 10. It never clears the target, and it only subscribes if both
 * references are set at Start.
 */
using System;
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CPropertyIntSubscriber : MonoBehaviour {
        public CPropertyInt m_RefProperty;

        public int m_Value;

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

        void PropertyWatcher(CProperty<int> pProp) {
            if ( pProp.Value == m_Value ) {
                m_TgtProperty.Value = true;
            }
        }

    }
}
