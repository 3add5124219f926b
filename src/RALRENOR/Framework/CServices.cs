/*
 * Gives one shared access point to the scene's manager components, looking each one up lazily with
 * FindObjectOfType and caching it. Most getters log a warning when nothing is found and return
 * null. They search again on the next access, so a component that appears later is still picked
 * up. The Game Center and Facebook getters go through separate init helpers; the Game Center
 * helper also starts the service it finds.
 */
using UnityEngine;
using RALRENOR.App;

namespace RALRENOR.Framework
{
	public sealed class CServices
	{
		/// <summary>
		/// Created once when the type initializes and exposed through Instance.
		/// </summary>
		private static readonly CServices _instance = new CServices();
		public static CServices Instance { get { return _instance; } }
		
		private CGameManager m_GameManager;
		private CAnalytics m_Analytics;
		private CSceneManager m_SceneManager;
		private CTimer m_Timer;
		private CMetrics m_Metrics;
		private CAvatarManager m_AvatarMgr;
		private GameCenterPrefabScript m_gameCenterPrefabScript;
		private IGameCenterService m_gameCenterService;
		private FacebookPrefabScript m_facebookServicePrefab;
		
		/// <summary>
		/// Unlike the other getters, this one logs nothing when no CGameManager exists and just
		/// returns null.
		/// </summary>
		public CGameManager gameManager
		{
			get
			{
				// The Unity bool conversion is false for a destroyed object too, so a manager
				// destroyed by a scene load triggers a fresh search.
				if( !m_GameManager )
				{
					m_GameManager = UnityEngine.Object.FindObjectOfType<CGameManager>();
				}
				return m_GameManager;
			}
		}
		
		public CAnalytics analytics
		{
			get
			{
				if( !m_Analytics )
				{
					m_Analytics = UnityEngine.Object.FindObjectOfType<CAnalytics>();
					if( !m_Analytics )
					{
						Debug.LogWarning("WARNING!  Couldn't find component: <CAnalytics>");
					}
				}
				return m_Analytics;
			}
		}
		
		public CSceneManager sceneManager
		{
			get
			{
				if( !m_SceneManager )
				{
					m_SceneManager = UnityEngine.Object.FindObjectOfType<CSceneManager>();
					if( !m_SceneManager )
					{
						Debug.LogWarning("WARNING!  Couldn't find component: <CSceneManager>");
					}
				}
				return m_SceneManager;
			}
		}
		
		public CTimer timer
		{
			get
			{
				if( !m_Timer )
				{
					m_Timer = UnityEngine.Object.FindObjectOfType<CTimer>();
					if( !m_Timer )
					{
						// A missing timer is logged as an error rather than a warning.
						Debug.LogError("WARNING!  Couldn't find component: <CTimer>");
					}
				}
				return m_Timer;
			}
		}
		
		public CMetrics metrics
		{
			get
			{
				if( !m_Metrics )
				{
					m_Metrics = UnityEngine.Object.FindObjectOfType<CMetrics>();
					if( m_Metrics == null )
					{
						Debug.LogWarning("WARNING!  Couldn't find component: <CMetrics>");
					}
				}
				return m_Metrics;
			}
		}
		
		public CAvatarManager avatarManager
		{
			get
			{
				if( !m_AvatarMgr )
				{
					m_AvatarMgr = UnityEngine.Object.FindObjectOfType<CAvatarManager>();
					if( !m_AvatarMgr )
					{
						Debug.LogWarning("WARNING!  Couldn't find component: <CAvatarManager>");
					}
				}
				return m_AvatarMgr;
			}
		}
		
		/// <summary>
		/// Refreshes both Game Center fields together and calls InitService on every run that finds
		/// a service. Both getters call this while their own field is null, so a scene without the
		/// prefab repeats the search and the warning on each access.
		/// </summary>
		private void InitGameCenterVars()
		{
			m_gameCenterPrefabScript = UnityEngine.Object.FindObjectOfType<GameCenterPrefabScript>();
			if( m_gameCenterPrefabScript != null )
			{
				m_gameCenterService = m_gameCenterPrefabScript.m_gameCenterService;
				if( m_gameCenterService != null )
				{
					m_gameCenterService.InitService();
				}
			}
			
			// Warns when either the prefab script or its service is missing.
			if( m_gameCenterPrefabScript == null || m_gameCenterService == null )
			{
				Debug.LogWarning("WARNING!  Couldn't find component: <GameCenterPrefabScript> or the prefab did not init correctly.  (IGameCenterService is null)");
			}
		}
		
		public GameCenterPrefabScript gameCenterPrefabScript
		{
			get
			{
				if( m_gameCenterPrefabScript == null )
				{
					InitGameCenterVars();
				}
				return m_gameCenterPrefabScript;
			}
		}
		
		public IGameCenterService gameCenterService
		{
			get
			{
				if( m_gameCenterService == null )
				{
					InitGameCenterVars();
				}
				return m_gameCenterService;
			}
		}
		
		/// <summary>
		/// Only looks up the component; no service is started here, unlike the Game Center path.
		/// </summary>
		private void InitFacebookVars()
		{
			m_facebookServicePrefab = UnityEngine.Object.FindObjectOfType<FacebookPrefabScript>();
			if( m_facebookServicePrefab == null )
			{
				Debug.LogWarning("WARNING!  Couldn't find component: <FacebookPrefabScript> or the prefab did not init correctly.  (FacebookPrefabScript is null)");
			}
		}
		
		public FacebookPrefabScript facebookServicePrefab
		{
			get
			{
				if( m_facebookServicePrefab == null )
				{
					InitFacebookVars();
				}
				return m_facebookServicePrefab;
			}
		}
	}
}
