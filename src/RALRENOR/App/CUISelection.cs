/*
 * Writes a chosen weapon slot index into a shared integer property, with three parameterless entry
 * points for slots 0, 1 and 2 that UI events can call.
 */
using RALRENOR.Framework;
using UnityEngine;

namespace RALRENOR.App
{
    public class CUISelection : MonoBehaviour
    {
        public CPropertyInt m_WeaponSelection;

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void SetWeaponSelection(int selection)
        {
            Debug.Log("Weapon Slot:" + selection);
            m_WeaponSelection.Value = selection;
        }

        /// <summary>
        /// Slot numbers are one-based in the method names and zero-based in the stored value.
        /// </summary>
        public void WeaponSlot01()
        {
            SetWeaponSelection(0);
        }

        public void WeaponSlot02()
        {
            SetWeaponSelection(1);
        }

        public void WeaponSlot03()
        {
            SetWeaponSelection(2);
        }
    }
}
