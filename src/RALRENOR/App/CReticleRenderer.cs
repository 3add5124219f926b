/*
 * Draws an aiming guide in immediate-mode GL after the camera renders. The guide is either a red
 * strip of small quads along the reflection points a caller adds to the list Prepare returns, or a
 * yellow strip along a trajectory's path, and m_bParabolic picks which. OnPostRender loads the
 * world-to-camera matrix and the material pass, then calls one draw method, which begins the quad
 * batch that OnPostRender ends. SwitchOff drops the points and the trajectory so later frames draw
 * nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RALRENOR.Framework;

namespace RALRENOR.App
{
	public class CReticleRenderer : MonoBehaviour 
	{
	    public CPropertyInt m_ReticleReflectCount;
	    public CPropertyInt m_ReticleReflectExtension;

		[HideInInspector] public CProjectile.Trajectory m_Trajectory;

		[HideInInspector] public List<Vector3> m_Intersections;
	    [HideInInspector] public List<GameObject> m_Reticles;

		[HideInInspector] public bool m_bParabolic = false;

		public Material m_ReticleMtl;
		public Material m_ReticleMtlParabolic;

		public float m_bLastSegmentStunted = 0.25f;

		public float m_SegmentSize     = 0.25f;
		public float m_SegmentStepRatio= 0.75f;

		public float m_Spacing     = 2f;
		public float m_FudgeFactor = 4f;

		public List<Vector3> Prepare()
		{
			m_Intersections = new List<Vector3>();
			return m_Intersections;
		}
		
		public void SwitchOff()
		{
			if (m_Intersections != null)
			{
				m_Intersections.Clear();
				m_Intersections = null;
			}
		
			if (m_Reticles != null)
			{
				m_Reticles.Clear();
				m_Reticles = null;
			}
		
			m_Trajectory = null;
		}

		private void AddGLVertex(Vector3 vtx)
		{
			GL.Vertex(vtx);
		}
		
		private void AddGLUV(Vector3 uv)
		{
			GL.TexCoord(uv);
		}

		private void DrawAsQuads(bool onXY = true)
		{
			GL.Begin(GL.QUADS);
			// Nothing is drawn while paused; the begun quads stay empty for OnPostRender's GL.End.
			if (CRequired.Lookup<CGameManager>().IsPaused) return;

			GL.Color(Color.red);

			Vector3 uv1 = new Vector3(0f, 1f, 0f);
			Vector3 uv2 = new Vector3(1f, 1f, 0f);
			Vector3 uv3 = new Vector3(1f, 0f, 0f);
			Vector3 uv4 = new Vector3(0f, 0f, 0f);
            
            // Only the first Value+Extension segments are drawn: 2 + 1 lets segments 0, 1 and 2
            // show, with segment 2 shortened below.
            int maxRefections = m_ReticleReflectCount.Value + m_ReticleReflectExtension.Value;

            for (int i = 0; i < m_Intersections.Count - 1; ++i)
			{
				if (i < maxRefections)
				{
					Vector3 p1 = m_Intersections[i];
					Vector3 p2 = m_Intersections[i + 1];
		
					Vector3 seg = p2 - p1;
		
					float  segDistance = seg.magnitude;
		
					// The last allowed segment keeps only the m_bLastSegmentStunted fraction of
					// its length, so 8 units at 0.25 becomes 2 units.
					if (i == maxRefections - 1)
					{
						//Suppress last portion call by deducting remaining segment
			            p2 = p1 + seg * m_bLastSegmentStunted;
			            segDistance *= m_bLastSegmentStunted;
					}
			
					seg.Normalize();
			
					// The width axis is perpendicular to the segment within the XY plane by
					// default, or within the XZ plane when onXY is false.
					Vector3 right;
					if (onXY)
				        right = Vector3.Cross(seg, Vector3.forward);
					else
						right = Vector3.Cross(seg, Vector3.up);

					right.Normalize();
			
					//Segments to subdivide into
					int segments = Mathf.CeilToInt (segDistance / m_SegmentSize);

					// Each sub-quad gets an even slice of the segment: 1.1 units at size 0.25
					// gives 5 slices of 0.2 each. A zero-length segment gives 0 slices and draws
					// nothing.
					float segUV = 1.0f / segments;

					// The far corners add dX on top of the lerped slice end, so each quad reaches
					// one slice length past its slice and overlaps the next.
					Vector3 dX = segDistance / segments * seg;
					// dH is half the strip width, so each quad is m_SegmentSize wide across the
					// segment.
					Vector3 dH = m_SegmentSize * right * 0.5f;

					for (int j = 0; j < segments; j++)
					{
						float ratio = j * segUV;

						Vector3 from = Vector3.Lerp(p1, p2, ratio);
						Vector3 to   = Vector3.Lerp(p1, p2, ratio + segUV);

						AddGLVertex(from + dH);
                        AddGLUV(uv1);

						AddGLVertex(to + dH + dX);
                        AddGLUV(uv2);
						
						AddGLVertex(to - dH + dX);
                        AddGLUV(uv3);
						
						AddGLVertex(from - dH);
                        AddGLUV(uv4);
					}
				}
			}
		}

		private void DrawQuadParabola(bool onXY = true)
		{
			if (m_Trajectory == null)
			{
				return;
			}

			GL.Begin(GL.QUADS);
			GL.Color(Color.yellow);
			
			Vector3 uv1 = new Vector3(0f, 1f, 0f);
			Vector3 uv2 = new Vector3(1f, 1f, 0f);
			Vector3 uv3 = new Vector3(1f, 0f, 0f);
			Vector3 uv4 = new Vector3(0f, 0f, 0f);
			
			var path = m_Trajectory.path;
			
			var width = 0.2f;
			
			// The step count is the number of segments in the path, capped by the trajectory's
			// actualSteps.
			var actualSteps = path.Length - 1;
			
			if (m_Trajectory.actualSteps < actualSteps)
			{
				actualSteps = m_Trajectory.actualSteps;
			}
			
			for (int i = 0; i < actualSteps; i++)
			{
				Vector3 p1 = path[i];
				Vector3 p2 = path[i + 1];
				
				Vector3 seg = p2 - p1;
				
				seg.Normalize();
				
				Vector3 right;
				if (onXY)
			        right = Vector3.Cross(seg, Vector3.forward);
				else
					right = Vector3.Cross(seg, Vector3.up);

				right.Normalize();
				
				AddGLVertex(p1 + right * width);
                AddGLUV(uv1);
				
				// The far corners extend past p2 by width along the segment, so consecutive quads
				// overlap at the joints.
				AddGLVertex(p2 + right * width + seg * width);
                AddGLUV(uv2);
				
				AddGLVertex(p2 - right * width + seg * width);
                AddGLUV(uv3);
				
				AddGLVertex(p1 - right * width);
                AddGLUV(uv4);
			}
		}

		private void OnPostRender()
		{
			if (!m_ReticleMtl)
			{
				Debug.LogError("Please Assign a material on the inspector");
				return;
			}
			
			// Only the data for the active mode must exist; without it nothing is begun, so
			// neither End nor PopMatrix runs.
			if (m_bParabolic)
			{
				if (m_Trajectory == null)
				{
					return;
				}
			}
			else
			{
				if (m_Intersections == null) 
				{
					return;
				}
			}

			// A drawing error is logged, and the quads and the matrix are still ended and popped.
			try
			{
				//To make material color & texture read by OpenGL
				GL.InvalidateState();

				//Draw on WorldSpace
				GL.PushMatrix();
                GL.LoadIdentity();
                // With identity loaded and the main camera's view matrix applied, the vertices are
                // given in world space.
                GL.MultMatrix(Camera.main.worldToCameraMatrix);

                if (!m_bParabolic)
                {
                    m_ReticleMtl.SetPass(0);
                    DrawAsQuads();
                }
                else
                {
                    m_ReticleMtlParabolic.SetPass(0);
                    DrawQuadParabola();
                }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				GL.End();
				GL.PopMatrix();
			}
		}
	}
}
