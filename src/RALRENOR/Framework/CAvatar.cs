/*
 * Base class for avatars driven by the avatar manager. Subclasses implement the three default
 * handlers and call CommonInit to cache their Transform, Rigidbody and MeshRenderer.
 * Handlers_Prepare and Handlers_Cleanup must be paired, so that the handlers for the initializing,
 * damage and game-tick events are subscribed and later removed. AvatarEventData carries the value
 * sent with each event.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
	[SelectionBase]
	public abstract class CAvatar : RALRENORMonoBehaviour
	{
		/// <summary>
		/// Looks up the first Animator in the hierarchy on first use; a thrown exception is logged
		/// and null is returned, and a null result is looked up again on the next read.
		/// </summary>
		public Animator pAnimator {
			get {
				if (_animator == null) {
					try{ 
						_animator = GetComponentInChildren<Animator>();
					}catch(System.Exception e){
						Debug.Log (e.Message);
					}
				}
				return _animator;
			}
		}
		
		#region Defaults

		public abstract void HandlerDefault_Initialize(AvatarEventData eventData);
		public abstract void HandlerDefault_Damage(AvatarEventData eventData);
		public abstract void HandlerDefault_GameTick(AvatarEventData eventData);

		protected Rigidbody m_Rigidbody;
		protected Transform m_Transform;

		protected MeshRenderer m_MeshRenderer;
		protected bool m_bTookDamage = false;
		protected Animator _animator;

		/// <summary>
		/// Used by all descendents to setup common references and values.
		/// </summary>
		protected void CommonInit()
		{
			m_Transform = GetComponent<Transform>();
			m_Rigidbody = GetComponent<Rigidbody>();
			m_MeshRenderer = GetComponentInChildren<MeshRenderer>();
		}

		#endregion

		#region API
		/// <summary>
		/// Subscribes the default handlers to the avatar events.
		/// </summary>
		public void Handlers_Prepare()
		{
			CServices.Instance.avatarManager.Subscribe(AvatarEvent.INITIALIZING, HandlerDefault_Initialize);
			CServices.Instance.avatarManager.Subscribe(AvatarEvent.DAMAGE, HandlerDefault_Damage);
			CServices.Instance.avatarManager.Subscribe(AvatarEvent.GAME_TICK, HandlerDefault_GameTick);
		}

		/// <summary>
		/// Unsubscribes the default handlers from the avatar events.
		/// </summary>
		public void Handlers_Cleanup()
		{
			// Removes exactly the three pairs added by Handlers_Prepare, and does nothing when the
			// avatar manager is null.
			if (CServices.Instance.avatarManager != null)
			{
				CServices.Instance.avatarManager.Unsubscribe(AvatarEvent.INITIALIZING, HandlerDefault_Initialize);
				CServices.Instance.avatarManager.Unsubscribe(AvatarEvent.DAMAGE, HandlerDefault_Damage);
				CServices.Instance.avatarManager.Unsubscribe(AvatarEvent.GAME_TICK, HandlerDefault_GameTick);
			}
		}

		#endregion

	}

	public class AvatarEventData
	{
		/// <summary>
		/// The constructor does not set this; it stays null unless assigned afterwards.
		/// </summary>
		public string m_EventId;
		public float m_Value;

		/// <summary>
		/// This always needs a value to be sent.
		/// </summary>
		/// <param name="value">Value.</param>
		public AvatarEventData(float value)
		{
			this.m_Value = value;
		}
	}

}
