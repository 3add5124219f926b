/*
 * Restores property objects to their new-game values at fixed points. Awake and OnDestroy reset
 * all five m_Default arrays, and Start subscribes to the game manager so INITIALIZING_NEW_GAME
 * resets m_ResetStartNewGame and INITIALIZING resets m_ResetRetryGame. Every path goes through
 * Reset(CBaseProperty[]), which tolerates null arrays and null entries.
 */
using UnityEngine;


namespace RALRENOR.Framework
{
    public class CPropertyManager : MonoBehaviour
    {
        //=============
        // Instance Data
        //=============
        [ SerializeField]
        public CPropertyInt[]           m_DefaultInts;
        [ SerializeField]
        public CPropertyBool[]          m_DefaultFlags;
        [ SerializeField]			    
        public CPropertyFloat[]         m_DefaultFloats;
        [ SerializeField]               
        public CPropertyString[]        m_DefaultStrings;
        [ SerializeField]               
        public CPropertyObject[]        m_DefaultObjects;
        /// <summary>
        /// These lists may mix property types, and each entry is reset according to its own type.
        /// </summary>
        [ SerializeField]               
        public CBaseProperty[]          m_ResetStartNewGame;
        [ SerializeField]
        public CBaseProperty[]          m_ResetRetryGame;
        
        //=============
        // Monobehaviour Implementation
        //=============
        void Awake()
        {
            ResetAll();
        }
        

        void OnDestroy()
        {
            ResetAll();
        }
        

        void Handler_GameEventInitializeNewGame( GameEventData eventData )
        {
            Reset( m_ResetStartNewGame );
        }
        

        void Handler_GameEventInitialize( GameEventData eventData )
        {
            Reset( m_ResetRetryGame );
        }
        

        void ResetAll()
        {
            // Typed arrays such as CPropertyInt[] can be passed as CBaseProperty[] through C#
            // array covariance, so one Reset method serves all five.
            Reset( m_DefaultInts );
            Reset( m_DefaultFlags );
            Reset( m_DefaultFloats );
            Reset( m_DefaultStrings );
            Reset( m_DefaultObjects );
        }
        

        void Reset( CBaseProperty[] pProps )
        {
            if ( pProps == null )
                {return;};
            foreach ( var prop in pProps )
            {
                if ( prop != null )
                {
                    // Casts to the concrete type before calling Reset. An entry of any other
                    // CBaseProperty subtype matches none of the five tests and is left unchanged.
                    if ( prop is CPropertyInt )
                        ((CPropertyInt)prop).Reset();
                    else if ( prop is CPropertyBool )
                        ((CPropertyBool)prop).Reset();
                    else if ( prop is CPropertyFloat )
                        ((CPropertyFloat)prop).Reset();
                    else if ( prop is CPropertyString )
                        ((CPropertyString)prop).Reset();
                    else if ( prop is CPropertyObject )
                        ((CPropertyObject)prop).Reset();
                }
            }
        }

        //=============
        // Monobehaviour
        //=============
        void Start()
        {
            // Awake has already reset the defaults before these subscriptions exist, so that first
            // reset does not wait for a game event.
            CServices.Instance.gameManager.Subscribe( GameEvent.INITIALIZING_NEW_GAME,Handler_GameEventInitializeNewGame );
            CServices.Instance.gameManager.Subscribe( GameEvent.INITIALIZING,Handler_GameEventInitialize );
        }
        
        
        //=============
        // Monobehaviour
        //=============
        void Update()
        {
        }       
    }
}
