/*
 * Bool property that, when m_bPersistAcrossGames is set, saves to PlayerPrefs under m_Id as 1 or 0
 * after every set and on destroy, and loads on enable. Without that flag, Load and Save do
 * nothing.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CPropertyBool : CProperty<bool> {

        public override void Reset() 
        {
            if( m_bPersistAcrossGames == false )
            {
                // Writes the field directly, so listeners are not notified and nothing is saved.
                m_Value = m_ValueNewGame;
            }
            else
            {
                Load();
            }
        }

        protected override void SetValue( bool value )
        {
            base.SetValue(value);
            Save();
        }

        void OnEnable()
        {
            Load();
        }

        void OnDestroy()
        {
            Save();
        }

        public void Load()
        {
            // load from preferences
            if( m_bPersistAcrossGames == true )
            {
                if( LogChanges == true )
                {
                    Debug.Log( "Load: " + m_Id );
                }
                // A missing key falls back to m_ValueNewGame. base.SetValue notifies listeners
                // without calling Save.
                base.SetValue((PlayerPrefs.GetInt( m_Id, m_ValueNewGame?1:0 ) != 0) );
            }
        }

        public void Save()
        {
            if( m_bPersistAcrossGames == true )
            {
                if( LogChanges == true )
                {
                    Debug.Log( "Save: " + m_Id );
                }
                PlayerPrefs.SetInt( m_Id, Value?1:0 );
                PlayerPrefs.Save();
            }
        }
    }
}
