/*
 * Asset that holds the main menu and gameplay screen names.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CMenuScreenNames : ScriptableObject
    {
        public string m_MainMenu;
        public string m_Gameplay;
    }
}
