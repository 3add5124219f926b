/*
 * Keeps the awake, non-kinematic rigidbodies under this object inside a Z range by shifting the
 * whole group together. Each Update finds the largest Z overshoot among them, moves every listed
 * body a quarter of the way toward correcting it and damps their spin. Bodies that are no longer
 * under this transform are dropped from the list.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
	[SelectionBase]
	public class CConstrainZ : MonoBehaviour 
	{
		public float m_MinZPosition = 0;
		public float m_MaxZPosition = 0;

		Rigidbody[] bodies;
		
		void Start () 
		{
			// The list is built once, so rigidbodies added under this object later are not
			// constrained.
			bodies = this.GetComponentsInChildren<Rigidbody>();
		}

		public void SetRange (float minZ, float maxZ)
		{
			// Arguments given in either order produce a valid range.
			m_MinZPosition = Mathf.Min (minZ, maxZ);
			m_MaxZPosition = Mathf.Max (minZ, maxZ);
		}

		void Update () 
		{
			float delta = 0f;
			float deltaABS = 0f;

			for (int i = 0; i < bodies.Length; ++i)
			{
				Rigidbody rb = bodies[i];
				if (rb != null)
				if (!rb.isKinematic)
				if (!rb.IsSleeping())
				{
					Vector3 rbPos = rb.position;
					if (rbPos.z < m_MinZPosition)
					{
						if (Mathf.Abs(m_MinZPosition - rbPos.z) > deltaABS)
						{
							delta = (m_MinZPosition - rbPos.z);
							deltaABS = Mathf.Abs(delta);
						}
					}
					else if (rbPos.z > m_MaxZPosition)
					{
						if (Mathf.Abs(m_MaxZPosition - rbPos.z) > deltaABS)
						{
							delta = (m_MaxZPosition - rbPos.z);
							deltaABS = Mathf.Abs(delta);
						}
					}
				}
			}

			if (delta.Equals(0f))
			{
				return;
			}

			for (int i = 0; i < bodies.Length; ++i)
			{
				Rigidbody rb = bodies[i];
				if (rb != null)
				{
					if (!rb.transform.IsChildOf(this.transform))
					{
						Debug.Log ("removed: " + bodies[i].name);
						bodies[i] = null;
					}
					else
					{
						Vector3 rbPos = rb.position;
						rbPos.z += delta;
						// Lerping by 0.25 applies a quarter of the correction each frame. A body 4
						// units past m_MaxZPosition gives a delta of -4, so it moves -1 this
						// frame.
						Vector3 nextPos = Vector3.Lerp(rb.position, rbPos, 0.25f);
			            rb.MovePosition(nextPos);
						if (!rb.isKinematic)
						{
							rb.angularVelocity = Vector3.Lerp(rb.angularVelocity, Vector3.zero, 0.125f);
						}
					}
				}
			}
		}
	}
}
