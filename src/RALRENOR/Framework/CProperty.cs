/*
 * Generic ScriptableObject value that notifies listeners; subclasses add clamping, PlayerPrefs
 * persistence and a Reset to m_ValueNewGame. Writes through Value go to the virtual SetValue, so
 * each subclass override applies.
 */
using System;
using UnityEngine;

namespace RALRENOR.Framework
{
    public abstract class CProperty<T> : CBaseProperty {
        [SerializeField]
        protected T m_Value;
        [SerializeField]
        public T m_ValueNewGame;
        [SerializeField]
        public bool m_bPersistAcrossGames;
        [SerializeField]
        public bool LogChanges;
        
        OnChanged ListenersDelegate;
        public delegate void OnChanged(CProperty<T> pProp);

        public abstract void Reset();

        [AdvancedInspector.InspectAttribute()]
        public T Value
        {
            get { return m_Value; }
            set { SetValue(value); }
        }

        /// <summary>
        /// The change is logged only when the value differs, but listeners are notified on every
        /// set, even one that repeats the current value.
        /// </summary>
        protected virtual void SetValue(T value)
        {
            if( !this.m_Value.Equals(value) )
            {
                if( LogChanges == true )
                {
                    Debug.Log( "Property \"" + this.name + "\" changed from [" + m_Value + "] to [" + value + "]" );
                }

                this.m_Value = value;
            }

            // notify our listening stuff
            if( ListenersDelegate != null )
            {
                ListenersDelegate(this);
            }
        }

        /// <summary>
        /// Delegates combine, so subscribing the same listener twice calls it twice and needs two
        /// Unsubscribe calls.
        /// </summary>
        public void Subscribe( OnChanged listener )
        {
            ListenersDelegate += listener;
        }

        public void Unsubscribe( OnChanged listener )
        {
            ListenersDelegate -= listener;
        }
    }
}
