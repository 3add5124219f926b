/*
 * A path of nodes in local space that can be saved as strings, sampled with a 0 to 1 parameter and
 * searched for the nearest point. GetValues and SetValues convert to and from a string array of
 * five header fields followed by one x|y|z|data entry per node. Sampling maps the parameter to a
 * segment and a fraction, then either lerps between two nodes or runs a Catmull-Rom curve through
 * them and their neighbours.
 */
using UnityEngine;
using System;
using System.Globalization;

namespace RALRENOR.Framework
{
	[Serializable]
	[DisallowMultipleComponent]
	[ExecuteInEditMode]
	[AddComponentMenu("RALRENOR/Waypoint")]
	public class Waypoint : CSavedBehaviour
	{
		public enum Constraint : byte
		{
			NONE,
			XZ,
			XY,
			ZY	
		}
		public Constraint m_Constraint;
		public bool m_SnapToGrid;
		
		[HideInInspector]
		[SerializeField]
		public int ID = -1;
		
		[Serializable]
		public class Node
		{
			public Vector3 Position;
			public string Data = "";	// never null, as the inspector leaves it
			public bool IsCorner;

			public Node(){}
			public Node(float x, float y)
			{
				this.Position = new Vector3(x, y, 0);
			}

			public Node(float x, float y, float z)
			{
				this.Position = new Vector3(x, y, z);
			}
			
			public Node(Vector3 position)
			{
				this.Position = position;
			}
		}
		
		[SerializeField]
		public Node[] m_Nodes;
		public bool m_IsLooped = true;
		public bool m_IsCurved = true;
		
		/// <summary>
		/// A looped path of n nodes has n segments, the last one closing back to node 0. An open
		/// path has n - 1.
		/// </summary>
		public int SegmentCount
		{
			get { return this.m_Nodes.Length - (this.m_IsLooped ? 0 : 1); }
		}

		public Vector3 StartPos
		{
			get { return this.m_Nodes[0].Position; }
		}

		public Vector3 EndPos
		{
			get { return this.m_Nodes[this.m_Nodes.Length - 1].Position; }
		}
		
		public override string GetComponentName()
		{
			return "Waypoint";
        	}
        
        	public override string[] GetValues()
        	{
        		string[] values = new string[5 + this.m_Nodes.Length];
        		
            		values[0] = ((byte)m_Constraint).ToString();
        		values[1] = BoolToString(m_SnapToGrid);
            		values[2] = BoolToString(m_IsCurved);
            		values[3] = BoolToString(m_IsLooped);
        		values[4] = this.m_Nodes.Length.ToString();



            for (int i = 0; i < m_Nodes.Length; ++i)
            {
                Node node = m_Nodes[i];
                Vector3 pos = node.Position;
                string nodeData = node.Data;

                // The separators are replaced with # so the data cannot split the entry. The
                // change is one-way, so these characters do not survive a save and load.
                nodeData = nodeData.Replace (';', '#');
                nodeData = nodeData.Replace (',', '#');
                nodeData = nodeData.Replace ('=', '#');
                nodeData = nodeData.Replace ('|', '#');

                // Invariant culture writes a dot as the decimal mark, which the invariant parse in
                // SetValues reads back in any locale.
                values[5 + i] = pos.x.ToString(CultureInfo.InvariantCulture) + "|" + pos.y.ToString(CultureInfo.InvariantCulture) + "|" + pos.z.ToString(CultureInfo.InvariantCulture) + "|" + nodeData;
            }
            
            return values;
        }
          
        public override void SetValues(string[] values)
        {
			this.m_Constraint = (Constraint)byte.Parse(values[0]);
            this.m_SnapToGrid = StringToBool(values[1]);
            this.m_IsCurved = StringToBool(values[2]);
            this.m_IsLooped = StringToBool(values[3]);
            int size = int.Parse(values[4]);
            this.m_Nodes = new Node[size];
            for (int i = 0; i < size; ++i)
            {
				string[] wpSplit = values[5 + i].Split(new char [] { '|' });

                this.m_Nodes[i] = new Node(float.Parse(wpSplit[0], CultureInfo.InvariantCulture), float.Parse(wpSplit[1], CultureInfo.InvariantCulture), float.Parse(wpSplit[2], CultureInfo.InvariantCulture));
                this.m_Nodes[i].Data = wpSplit[3];
            }
        }
        
        public Vector3 GetPosition(float t)
        {
            int size = m_Nodes.Length;
            // With 4 looped nodes, t = 0.6 scales to 2.4, which is segment 2 at fraction 0.4. With
            // an open path, t = 1 scales to 3, and GetPosition(int, float) clamps that to the last
            // node.
            t *= m_IsLooped ? size : size - 1;
            int node = Mathf.FloorToInt(t);
            t -= node;
            return GetPosition(node, t);
        }

		public float SegmentToPercent(int segment, float t)
		{
			return (segment + t) / this.SegmentCount;
		}

		public int GetNode(float t, bool roundUp)
		{
			int node;
			if (roundUp)
			{
				// With 4 looped nodes and t = 0.6, 2.4 floors to node 2 or rounds up to node 3. t
				// = 1 gives 4, which the modulo wraps to node 0.
				node = Mathf.CeilToInt(Mathf.Clamp01(t) * SegmentCount);
			}
			else
			{
				node = Mathf.FloorToInt(Mathf.Clamp01(t) * SegmentCount);
			}
			
			node %= m_Nodes.Length;
			return node;
		}

		public string GetNodeData (int node)
		{
			return m_Nodes[node].Data;
		}
        
        public Vector3 GetPosition(int segment, float t)
        {
            int nodeCount = m_Nodes.Length;

            if (nodeCount == 0)
            {
                return Vector3.zero;
            }
            
            // Looped paths wrap the indices and open paths clamp them to the last node.
            int node = m_IsLooped ? segment % nodeCount : Mathf.Min(segment, nodeCount - 1);
            int nextNode = m_IsLooped ? (node + 1) % nodeCount : Mathf.Min(node + 1, nodeCount - 1);
            
            Vector3 nodePos = this.transform.TransformPoint(m_Nodes[node].Position);
            
            // On an open path with one node, nextNode is 0 and that node is returned directly.
            if (!m_IsLooped && nextNode == 0)
            {
                return nodePos;
            }
            
            Vector3 nextNodePos = this.transform.TransformPoint(m_Nodes[nextNode].Position);
            
            if (m_IsCurved)
            {
                Vector3 before = this.transform.TransformPoint(Before(node).Position);
                Vector3 after = this.transform.TransformPoint(After(nextNode).Position);
                return CatmullRom(before, nodePos, nextNodePos, after, t);
            }
            
            return Vector3.Lerp(nodePos, nextNodePos, t);
        }

		Node Before(int i)
		{
			// A corner node stands in for its own neighbour, so the curve's tangent there runs
			// along the segment rather than toward the adjacent node.
			if (this.m_Nodes[i].IsCorner)
			{
				return this.m_Nodes[i];
			}
			int result = i - 1;
            if (result < 0)
            {
                result = m_IsLooped ? m_Nodes.Length - 1 : 0;
            }
			return this.m_Nodes[result];
		}

		Node After(int i)
		{
			if (this.m_Nodes[i].IsCorner)
			{
				return m_Nodes[i];
			}
			int result = i + 1;
			int count = this.m_Nodes.Length;
			if (result == count)
			{
				result = m_IsLooped ? 0 : count - 1;
			}
			return this.m_Nodes[result];
		}

        Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float s = t * t;
            // At t = 0 this returns p1 and at t = 1 it returns p2, so neighbouring segments meet
            // at their shared node.
            return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * s + (3 * p1 - p0 - 3 * p2 + p3) * s * t);
        }

        public float Nearest(Vector3 point)
        {
            float distance = float.MaxValue;
            float result = 0.0f;
            
            // Coarse search: it samples t = 0, 0.04 and so on up to 0.96, leaving out t = 1, so
            // the result is always a multiple of 0.04.
            for (int i = 0; i < 25; ++i)
            {
                float t = i / 25.0f;
                float d = (GetPosition(t) - point).sqrMagnitude;
                if (d < distance)
                {
                    result = t;
                    distance = d;
                }
            }
            
            return result;
        }

        public Quaternion Orientation(float pos, float posDelta)
        {
            // The sample pair is shifted back inside 0 to 1. Pos 0.98 with delta 0.05 becomes 0.95
            // and 1.0.
            if (pos + posDelta > 1f)
            {
                pos = 1f - posDelta;
            }
            else if (pos + posDelta < 0f)
            {
                pos = 0f - posDelta;
            }

            Vector3 point1 = GetPosition(pos);
            Vector3 point2 = GetPosition(pos + posDelta);

            Vector3 delta = point2 - point1;

            // Two equal sample points give no direction, so identity is returned instead of
            // calling LookRotation with a zero vector.
            if (delta.Equals(Vector3.zero))
            {
                return Quaternion.identity;
            }

            return Quaternion.LookRotation(delta, Vector3.up);
        }
    }
}
