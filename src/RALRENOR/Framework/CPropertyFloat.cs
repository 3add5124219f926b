/*
 * Float property clamped to m_Min..m_Max on every set; with limits 0 and 1, 1.5 becomes 1. Reset
 * only applies to non-persistent properties.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CPropertyFloat : CProperty<float>
    {
        // Min - Max limits
        public float m_Min = float.MinValue;
        public float m_Max = float.MaxValue;

        protected override void SetValue(float value)
        {
            base.SetValue(Mathf.Clamp(value, m_Min, m_Max));
        }

        public override void Reset() 
        {
            if( m_bPersistAcrossGames == false )
            {
                m_Value = m_ValueNewGame;
            }
        }
    }
}
