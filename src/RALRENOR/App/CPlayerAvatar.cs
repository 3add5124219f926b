/*
 * Connects the player's CWeaponControl to the avatar event system and drives it on each game tick.
 * Awake caches the weapon control and level designer and prepares the handlers. The Initialize
 * event registers the player, sets up the weapon and starts the game runner. Ticks stop at a
 * missing level or a dead player, and a completed level swaps firing for IK-off and plays Victory.
 */
using RALRENOR.Framework;
using UnityEngine;
using System;
using RALRENOR.App;

namespace RALRENOR.App
{
	public class CPlayerAvatar : CAvatar 
	{
		[HideInInspector]
		public CWeaponControl		_weaponControl;
		private CLevelDesigner		_level;

		[SerializeField]
		public CPropertyBool			m_IsDead;
		
		[SerializeField]
		public CPropertyBool			m_LevelComplete;

		[SerializeField]
		public CPropertyBool			m_LevelFailed;

		private void Awake()
		{
			_weaponControl = gameObject.GetComponent<CWeaponControl>();
			_level = GameObject.FindObjectOfType<CLevelDesigner>();
			CommonInit();
			Handlers_Prepare();
		}
		
		/// <summary>
		/// Performs setup tasks for the Player Avatar.
		/// </summary>
		public void Initialize()
		{
			CommonInit();
			GameObject.FindObjectOfType<CAvatarManager>().RegisterPlayer( this );
			_weaponControl.Init(_level.m_CurrentLevel);
			pAnimator.Play("Idle");
			// Clears a pending idle trigger so it cannot fire after the direct Play.
			pAnimator.ResetTrigger("idle");
		}

		public void FaceInitialDirection()
		{
			Debug.Log("FaceInitialDirection");
			// Aims at the screen centre, e.g. (960,540,0) on a 1920x1080 screen.
			_weaponControl.InitAim( new Vector3( Screen.width/2, Screen.height/2, 0));
		}

		public override void HandlerDefault_Initialize(AvatarEventData eventData)
		{
			Initialize();

			CGameManager gameManager = CRequired.Lookup<CGameManager>();
			
			gameManager.StartGameRunner();
		}
		
		public override void HandlerDefault_GameTick(AvatarEventData eventData)
		{
			if (CLevelDesigner.inst.m_CurrentLevel == null)
				return;
			
			PlayerUpdate();
		}

		public override void HandlerDefault_Damage(AvatarEventData eventData)
		{
			if (eventData != null)
			{
				Debug.Log("CPlayerAvatar::HandlerDefault_Damage:" + eventData.m_Value);
			}
			
			// Set even when eventData is null; only the log needs the data.
			this.m_bTookDamage = true;
		}

		void OnEnable()
		{
			if (m_LevelComplete!=null)
			{
				m_LevelComplete.Subscribe( OnLevelComplete );
			}
		}

		void OnDestroy()
		{
			Handlers_Cleanup();
			if (m_LevelComplete!=null)
			{
				m_LevelComplete.Unsubscribe( OnLevelComplete );
			}
		}

		void OnLevelComplete( CProperty<bool> pProp )
		{
			if (pProp.Value)
			{
				Debug.Log("OnLevelComplete::Play(Victory)");
				pAnimator.Play("Victory");
			}

			// A win unsubscribes only this callback, so Victory plays at most once per enable and
			// the avatar's tick handlers stay to turn the IK off.
			if (pProp.Value) m_LevelComplete.Unsubscribe( OnLevelComplete );
		}

		private void PlayerUpdate()
		{
			if (m_IsDead.Value)
				return;

			// After a win no projectiles are collected and no input is read; the IK is switched
			// off on every tick instead.
			if (m_LevelComplete!=null && m_LevelComplete.Value)
				_weaponControl.IKOff();
			else
			{
				_weaponControl.ManageProjectiles();
				_weaponControl.FiringControl();
			}
		}
	}
}
