/*
 * Activates one set of GameObjects and deactivates another when an int property takes a chosen
 * value. Start subscribes PropertyWatcher to m_RefProperty and OnDestroy unsubscribes it, each
 * skipped when no property is assigned.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    //==============
    // CPropertyIntToggleObjectsSubscriber
    //==============
    public class CPropertyIntToggleObjectsSubscriber : MonoBehaviour
    {
        //==============
        // Instance Data
        //==============
        public CPropertyInt m_RefProperty;
        public int          m_Value;
        public GameObject[] m_OnObjectSet;
        public GameObject[] m_OffObjectSet;

        //==============
        // Monobehaviour Implementation
        //==============
        void Start()
        {
            if ( m_RefProperty != null )
            {
                m_RefProperty.Subscribe( PropertyWatcher );
            }
        }

        void OnDestroy()
        {
            if ( m_RefProperty != null )
            {
                m_RefProperty.Unsubscribe( PropertyWatcher );
            }
        }

        private void PropertyWatcher( CProperty<int> pProp )
        {
            // Only a match acts: with m_Value 2, a change to 2 turns on m_OnObjectSet and turns
            // off m_OffObjectSet, while a change to 3 leaves both sets as they are. Null entries
            // are skipped.
            if ( pProp.Value == m_Value )
            {
                // Turn On objects
                for ( int i=0; i < m_OnObjectSet.Length; i++ )
                {
                    if ( m_OnObjectSet[i] != null )
                        m_OnObjectSet[i].SetActive( true );
                }

                // Turn Off objects
                for ( int i=0; i < m_OffObjectSet.Length; i++ )
                {
                    if ( m_OffObjectSet[i] != null )
                        m_OffObjectSet[i].SetActive( false );
                }
            }
        }
    }
}
