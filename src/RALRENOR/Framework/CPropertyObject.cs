/*
 * An Object-valued property whose Reset restores m_ValueNewGame unless m_bPersistAcrossGames is
 * set.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CPropertyObject : CProperty<Object>
    {
        public override void Reset()
        {
            if ( !m_bPersistAcrossGames )
                m_Value = m_ValueNewGame;
        }
    }
}
