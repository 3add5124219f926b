/*
 * Relays this GameObject's collision, trigger and particle-collision messages to public delegate
 * fields. A component elsewhere, such as CFlammable or CMoving, can then react to contacts on this
 * object's colliders. A message with no subscriber is ignored.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
	public class CCollisionDelegate : MonoBehaviour
	{
		public delegate void CollisionHandler(Collision col);
		public delegate void TriggerHandler(Collider other);
		public delegate void ParticleHandler(GameObject other);

		/// <summary>
		/// These are plain delegate fields, not events, so subscribers should add with += and
		/// remove with -=; assigning with = would drop every other handler.
		/// </summary>
		public CollisionHandler onCollisionEnter;
		public CollisionHandler onCollisionExit;
		public CollisionHandler onCollisionStay;

		public TriggerHandler onTriggerEnter;
		public TriggerHandler onTriggerExit;
		public TriggerHandler onTriggerStay;

		public ParticleHandler onParticleCollision;

		void OnCollisionEnter(Collision col)
		{
			if (onCollisionEnter != null)
			{
				onCollisionEnter(col);
			}
		}

		void OnCollisionExit(Collision col)
		{
			if (onCollisionExit != null)
			{
				onCollisionExit(col);
			}
		}
		
		void OnCollisionStay(Collision col)
		{
			if (onCollisionStay != null)
			{
				onCollisionStay(col);
			}
		}

		void OnTriggerEnter(Collider other)
		{
			if (onTriggerEnter != null)
			{
				onTriggerEnter(other);
			}
		}

		void OnTriggerExit(Collider other)
		{
			if (onTriggerExit != null)
			{
				onTriggerExit(other);
			}
		}
		
		void OnTriggerStay(Collider other)
		{
			if (onTriggerStay != null)
			{
				onTriggerStay(other);
			}
		}

		void OnParticleCollision(GameObject other)
		{
			if (onParticleCollision != null)
			{
				onParticleCollision(other);
			}
		}
	}
}
