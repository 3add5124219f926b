using System;
using UnityEngine;


namespace RALRENOR.App {
    //data that is required to store a round and any munitions allowed with that round. 

    [System.Serializable]
    public class CMunitions 
    {
        /// <summary>
        /// m_Rounds is the remaining count; FireRound refuses to fire at 0 and decrements once per
        /// shot, whatever the projectile count.
        /// </summary>
        public int m_Rounds;  //rounds that exist 
        public int m_MagazineCapacity; //size of a magazine for a given ammo
        public CAmmo m_Ammo; //Data about the ammo being targeted 
    };
}
