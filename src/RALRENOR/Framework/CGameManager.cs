/*
 * Dispatches GameEvent values to a table of multicast listeners and drives level state through
 * shared bool and int properties. Pause changes reach PauseToggle through the pause property and
 * become BEGIN_PAUSE or RESUME events, whose default handlers go on to fire PAUSED or RUNNING.
 * Every fired event is recorded, and LateUpdate fires RUNNING again each frame while the last
 * fired event is RUNNING and the game is not paused. The public start, restart, quit and loading
 * methods fire their events and reset power values. Loading completes through a short coroutine
 * that either initializes a game scene or removes the loading screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RALRENOR.Framework
{
    public class CGameManager : MonoBehaviour 
    {
        public Vector3 Gravity;

        //level scores
		public CPropertyString CurrentLevelName;      // scene name is also used in this class

        public CPropertyInt m_LaserSightExtension;
        public CPropertyBool m_PowerupsInUse;

        public delegate void OnGameEvent(GameEventData gameEvent);
        /// <summary>
        /// Indexed by GameEvent value. Each slot holds a multicast delegate, or null when nobody
        /// listens.
        /// </summary>
        private OnGameEvent[] m_Handlers;
        public CPropertyInt m_RefTotalKillsProperty;
		public CPropertyBool m_RefPauseProperty;
		public CPropertyBool m_FailedLevelProperty;
		public CPropertyBool m_CompletedLevelProperty;

		public CPropertyInt m_LivesProp;

        /// <summary>
        /// Set only in Start, so it is still unset while Awake methods run on the first load.
        /// </summary>
        public static CGameManager inst;

        private bool m_bIsPaused;
        /// <summary>
        /// Updated by every FireHandlers call, whether or not anyone is subscribed. LateUpdate acts
        /// only while this is RUNNING.
        /// </summary>
        private GameEvent m_LastEventFired;

        public GameObject[] m_PickupPrefabs;

        private CScoring m_Scoring;
        private CEconomy m_Economy;

        #region DefaultHandlers
        private void HandlerDefault_Initalize(GameEventData gameEventData)
        {
			// Detaching first keeps PauseToggle, LoseGameLevel and WinGameLevel off while pause is
			// set and cleared below; they are reattached at the end.
			UnsubscribeProperties();
			m_RefPauseProperty.Value = true;

            /////////////////
            //ZOMBIE RELATED
            /////////////////
            // reset brain count on level start, and the counter it is read back from each frame
            m_RefTotalKillsProperty.Value = 0;
            CServices.Instance.metrics.SetCounter("LevelZombiesKilled", 0);

            m_RefPauseProperty.Value = false;
            m_FailedLevelProperty.Value = false;
			m_CompletedLevelProperty.Value = false;

            SubscribeProperties();
            // Copies the configured gravity into Unity's global physics setting on every
            // initialization.
            Physics.gravity = Gravity;
        }

        private void HandlerDefault_InitializeNewGame(GameEventData gameEventData)
        {
        }

        private void HandlerDefault_Running(GameEventData gameEventData)
        {
        }

        private void HandlerDefault_PauseStart(GameEventData gameEventData)
        {
            // BEGIN_PAUSE leads on to PAUSED, which moves m_LastEventFired off RUNNING so that
            // LateUpdate stops firing it.
            FireHandlers(GameEvent.PAUSED);
        }

        private void HandlerDefault_Paused(GameEventData gameEventData)
        {
        }

        private void HandlerDefault_Resume(GameEventData gameEventData)
        {
            // RESUME fires RUNNING once. That sets m_LastEventFired back to RUNNING and restarts
            // the per-frame RUNNING loop in LateUpdate.
            FireHandlers(GameEvent.RUNNING);
        }

        private void HandlerDefault_Loading(GameEventData gameEventData)
        {
        }

        private void HandlerDefault_LoadingComplete(GameEventData gameEventData)
        {
        }
        #endregion

        #region lifecycle
		private void Awake()
		{
            // One slot per game event; the enum values must stay below MAX_EVENTS.
            m_Handlers = new OnGameEvent[(int)GameEvent.MAX_EVENTS];

			// Keeps the parent object across scene loads, and this component with it.
			DontDestroyOnLoad(transform.parent);
			DontDestroyOnLoad(this);

			// The handler table must exist before this, since Subscribe indexes into it.
			SubscribeGameEvents();
			SubscribeProperties();

            // starts paused on load, gets unpaused with the play button click that launches the level
			m_RefPauseProperty.Value = true;
        }

        private void Start()
        {
            inst = this;
        }

		private void OnDestroy()
		{
			UnsubscribeProperties();
			UnsubscribeGameEvents();
        }
        #endregion

        #region EventSubscribers
        private void SubscribeGameEvents()
        {
            Subscribe(GameEvent.INITIALIZING, HandlerDefault_Initalize);
            Subscribe(GameEvent.RUNNING, HandlerDefault_Running);
            Subscribe(GameEvent.BEGIN_PAUSE, HandlerDefault_PauseStart);
            Subscribe(GameEvent.PAUSED, HandlerDefault_Paused);
            Subscribe(GameEvent.RESUME, HandlerDefault_Resume);
            Subscribe(GameEvent.LOADING, HandlerDefault_Loading);
            Subscribe(GameEvent.LOADING_COMPLETE, HandlerDefault_LoadingComplete);
            Subscribe(GameEvent.INITIALIZING_NEW_GAME, HandlerDefault_InitializeNewGame);
        }

        private void UnsubscribeGameEvents()
        {
            Unsubscribe(GameEvent.INITIALIZING, HandlerDefault_Initalize);
            Unsubscribe(GameEvent.RUNNING, HandlerDefault_Running);
            Unsubscribe(GameEvent.BEGIN_PAUSE, HandlerDefault_PauseStart);
            Unsubscribe(GameEvent.PAUSED, HandlerDefault_Paused);
            Unsubscribe(GameEvent.RESUME, HandlerDefault_Resume);
            Unsubscribe(GameEvent.LOADING, HandlerDefault_Loading);
            Unsubscribe(GameEvent.LOADING_COMPLETE, HandlerDefault_LoadingComplete);
            Unsubscribe(GameEvent.INITIALIZING_NEW_GAME, HandlerDefault_InitializeNewGame);
        }

		/// <summary>
		/// These subscriptions must stay matched with UnsubscribeProperties, because initialization
		/// detaches and reattaches them as a pair.
		/// </summary>
		private void SubscribeProperties()
		{
			m_RefPauseProperty.Subscribe(PauseToggle);
			m_FailedLevelProperty.Subscribe(LoseGameLevel);
			m_CompletedLevelProperty.Subscribe(WinGameLevel);
		}

		private void UnsubscribeProperties()
		{
			m_FailedLevelProperty.Unsubscribe(LoseGameLevel);
			m_CompletedLevelProperty.Unsubscribe(WinGameLevel);
			m_RefPauseProperty.Unsubscribe(PauseToggle);
		}
		#endregion

		#region EventListeners
		/// <summary>
		/// Runs on each notification from the pause property. It records the flag that LateUpdate
		/// reads, then fires BEGIN_PAUSE for true or RESUME for false.
		/// </summary>
		private void PauseToggle(CProperty<bool> pProp)
		{
			m_bIsPaused = pProp.Value;
			if( pProp.Value ) { FireHandlers(GameEvent.BEGIN_PAUSE); }
			else { FireHandlers(GameEvent.RESUME); }
		}
		#endregion

		public bool IsPaused
		{
			get { return m_bIsPaused; }
			private set { m_bIsPaused = value; }
		}

		#region UpdateLoops
		public void WinGameLevel(CProperty<bool> pProp)
		{
			Debug.Log("CGameManager::WinGameLevel");
		}

		public void LoseGameLevel(CProperty<bool> pProp)
		{
            // Ignores false values. A true value pauses the game through the pause property and
            // reports the loss to analytics with the powerups-in-use flag.
            if( !pProp.Value ) { return; }
            Debug.Log("CGameManager::LoseGameLevel");
			m_RefPauseProperty.Value = true;
            CServices.Instance.analytics.LevelLost(m_PowerupsInUse.Value);
		}
			
		private void LateUpdate()
		{
			// Only the RUNNING state does per-frame work; any other last event leaves the frame
			// idle.
			switch( m_LastEventFired )
			{
			case GameEvent.RUNNING:
				if( !m_bIsPaused ) { NotPausedUpdate(); }
				if( m_bIsPaused ) { PausedUpdate(); }
				break;
			}
		}

		private void NotPausedUpdate()
		{
            FireHandlers(GameEvent.RUNNING);

            /////////////////
            //ZOMBIE RELATED
            /////////////////
            if (m_RefTotalKillsProperty != null)
            {
                // Copies the kill counter into the property on every unpaused frame, so the
                // property follows the metrics counter instead of counting on its own.
                m_RefTotalKillsProperty.Value = CServices.Instance.metrics.GetCounter("LevelZombiesKilled");
            }
        }

		private void PausedUpdate()
		{
			//Nothing.
		}
		#endregion

		#region EventHandling
		private bool HasHandler(GameEvent eventId)
		{
			return m_Handlers[(int)eventId] != null;
		}

		/// <summary>
		/// Records the event before checking for listeners, so even an unhandled event changes what
		/// LateUpdate sees. Listeners always receive null data.
		/// </summary>
		private bool FireHandlers(GameEvent eventId)
		{
			m_LastEventFired = eventId;

			if(HasHandler(eventId))
			{
				m_Handlers[(int)eventId](null);
				return true;
			}
            Debug.Log("GameEvent:" + eventId + " -> no additional subscribers!");
			return false;
		}
			
        /// <summary>
        /// resets game flags generally associated with beginning a new level
        /// </summary>
        public void StartNewGame()
		{
			// NEW_GAME listeners run before INITIALIZING, whose default handler resets kills,
			// pause and the level-result flags.
			FireHandlers(GameEvent.INITIALIZING_NEW_GAME);
            FireHandlers(GameEvent.INITIALIZING);

            // set power to default values
            m_LaserSightExtension.Value = 0;
            m_PowerupsInUse.Value = false;
        }

        /// <summary>
        /// game introduced into an existing (already existing) level
        /// </summary>
        public void StartGame()
        {
            FireHandlers(GameEvent.INITIALIZING);

            // set power to default values
            m_LaserSightExtension.Value = 0;
            m_PowerupsInUse.Value = false;
        }

        /// <summary>
        /// Restarts( a new game, starts the most recent game) the game after a loss, restart or end-of-level!!!
        /// </summary>
		public void RestartGame()
		{
            // Fires only LOADING and resets powers; nothing is initialized here.
            Loading();

            // set power to default values
            m_LaserSightExtension.Value = 0;
            m_PowerupsInUse.Value = false;
        }

        /// <summary>
        /// Resets the game because the player Quit in the middle of play
        /// </summary>
		public void QuitGame() 
		{
            // set power to default values
            m_LaserSightExtension.Value = 0;
            m_PowerupsInUse.Value = false;
        }

        /// <summary>
        /// switches game to LOADING state
        /// </summary>
        public void Loading()
        {
            Debug.Log("CGameManager::Loading");
            FireHandlers(GameEvent.LOADING);
            // set power to default values
            m_LaserSightExtension.Value = 0;
            m_PowerupsInUse.Value = false;
        }

        /// <summary>
        /// scene manager informs the game manager that I have new scene in memory!!!
        /// </summary>
        public void FinishedLoading()
        {
            StartCoroutine(FinishedLoadingCoroutine());
        }

        IEnumerator FinishedLoadingCoroutine()
        {
            // Waits a tenth of a second of scaled game time before checking the scene.
            yield return new WaitForSeconds(0.1f);

            Debug.Log("CGameManager::FinishedLoading = " + Application.loadedLevelName);

            // A case-sensitive match: a scene named "GameLevel1" fires INITIALIZING, while
            // "MainMenu" only has the loading screen removed.
            if (Application.loadedLevelName.Contains("Game"))
            {
                FireHandlers(GameEvent.INITIALIZING);
            }

            else CRequired.Lookup<CSceneManager>().RemoveLoadingScreen();
        }

        public void StartGameRunner()
        {
            // Unpauses and resets the laser sight only; m_PowerupsInUse is left as it is.
            m_RefPauseProperty.Value = false;

            // set power to default values
            m_LaserSightExtension.Value = 0;
        }

		public void Subscribe(GameEvent eventId, OnGameEvent listener)
		{
			// Adding to a null slot creates the delegate. Removing the last listener sets the slot
			// back to null, which HasHandler treats as having no subscribers.
			m_Handlers[(int)eventId] += listener;
		}

		public void Unsubscribe(GameEvent eventId, OnGameEvent listener)
		{
			m_Handlers[(int)eventId] -= listener;
		}
		#endregion

        public void LoseLife()
        {
            if (m_LivesProp != null)
            {
                // There is no lower bound, so each call lowers the count by one, even below zero.
                m_LivesProp.Value = m_LivesProp.Value - 1;
            }
        }

        public void DropPickup(string pickupId, Transform dropLocation)
        {
            if (m_PickupPrefabs != null)
            {
                GameObject prefab = null;
                // Only "ZombieBrain" maps to a prefab, the first array entry; any other id spawns
                // nothing.
                switch (pickupId)
                {
                    case "ZombieBrain": prefab = m_PickupPrefabs[0]; break;
                }

                if (prefab != null)
                {
                    // Spawns at the drop location's position with no rotation and no parent.
                    Instantiate(prefab, dropLocation.position, Quaternion.identity);
                }
            }
        }

        #region Econonomy/Scoring
        public CScoring scoring
        {
            get
            {
                // Cached on first access. Until a CScoring exists on this object, the lookup
                // repeats on every call.
                if(m_Scoring == null)
                {
                    m_Scoring = GetComponent<CScoring>();
                }
                return m_Scoring;
            }
        }

        public CEconomy economy
        {
            get
            {
                if( m_Economy == null )
                {
                    m_Economy = GetComponent<CEconomy>();
                }
                return m_Economy;
            }
        }
        #endregion
    }
}
