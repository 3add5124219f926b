using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App {
    /// <summary>
    /// Holds a kill counter that Start resets to 0.
    /// </summary>
    public class CTrapProp : RALRENORMonoBehaviour
    {
        public int killCount
        {
            get { return m_KilledCount; }
            set { m_KilledCount = value; }
        }

        private int m_KilledCount = 0;

        // Use this for initialization
        void Start () {
            m_KilledCount = 0; 
        }
        
        // Update is called once per frame
        void Update () {
            
        }
    }
}
