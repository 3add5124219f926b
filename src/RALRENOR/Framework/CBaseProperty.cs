/*
 * ScriptableObject base whose m_Id is the PlayerPrefs key for persisting subclasses.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CBaseProperty : ScriptableObject
    {
        [SerializeField]
        public string m_Id;
    }
}
