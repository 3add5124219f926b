/*
 * Int property clamped to m_Min..m_Max. With m_bPersistAcrossGames set, it is stored in
 * PlayerPrefs under m_Id: saved after every set and on destroy, and loaded on enable and by Reset.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CPropertyInt : CProperty<int>
    {
        // Min - Max limits
        public int m_Min = int.MinValue;
        public int m_Max = int.MaxValue;

        protected override void SetValue(int value)
        {
            // With limits 0 and 10, setting 15 stores and saves 10.
            base.SetValue(Mathf.Clamp(value, m_Min, m_Max));
            Save();
        }

        public override void Reset() 
        {
            // reset
            if( m_bPersistAcrossGames == false )
            {
                m_Value = m_ValueNewGame;
            }
            else
            {
                // Load
                Load();
            }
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
                // A missing key falls back to m_ValueNewGame. base.SetValue skips both the clamp
                // and the save, so a stored value outside the limits is loaded as it is.
                base.SetValue(PlayerPrefs.GetInt( m_Id, m_ValueNewGame ));
            }
        }

        public void Save()
        {
            if( m_bPersistAcrossGames == true )
            {
                if( LogChanges == true )
                {
                    Debug.Log( "Save: " + m_Id + " = " + Value );
                }
                PlayerPrefs.SetInt( m_Id, Value );
                PlayerPrefs.Save();
            }
        }        
    }
}
