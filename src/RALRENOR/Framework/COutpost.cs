/*
 * COutpost marks a spot with child transforms for camera placement and removes its Proxy child
 * when it wakes. COutpostManager keeps a list of connections between pairs of outposts, each with
 * a player waypoint and a camera waypoint.
 */
using RALRENOR.Framework;
using UnityEngine;

namespace RALRENOR.Framework
{
	[System.Serializable]
	public class COutpost : MonoBehaviour
	{
		public int index;
		
		private Transform cameraPosition;
		private Transform cameraTarget;

		[HideInInspector] public Vector3 cameraLookPosition;

		// Use this for initialization
		void Awake()
		{
			Transform proxy = transform.FindChild("Proxy");
			if( proxy )
			{
				DestroyObject(proxy.gameObject);		
			}
		}

		void GetCameraXForms()
		{
			// Each child is looked up only while its cached field is empty. If CameraPosition is
			// missing, the method logs and returns before trying CameraTarget.
			if(cameraPosition == null)
			{
				cameraPosition = transform.FindChild("CameraPosition");

				if(cameraPosition == null)
				{
					Debug.LogError("Player Outpost is missing a CameraPosition!");
					return;
				}
			}

			if(cameraTarget == null)
			{
				cameraTarget = transform.FindChild("CameraTarget");
				
				if(cameraTarget == null)
				{
					Debug.LogError("Player Outpost is missing a CameraTarget!");
					return;
				}
			}
		}
	}

	[ExecuteInEditMode]
	public class COutpostManager : MonoBehaviour
	{
		[System.SerializableAttribute]
		public class Connection
		{
			public COutpost OutpostA;
			public COutpost OutpostB;
			public Waypoint PlayerWaypoint;
			public Waypoint CameraWaypoint;
			
			public bool enabled = true;
			
			[HideInInspector]
			public bool Reversed(COutpost a, COutpost b)
			{
				// True only for the swapped order: with A and B stored, Reversed(B, A) is true and
				// Reversed(A, B) is false.
				return b == OutpostA && a == OutpostB;
			}
		}

		[SerializeField]
		public Connection[] Connections;

		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void Clear()
		{
			Connections = new Connection[0];
		}

		public Connection FindConnection(COutpost a, COutpost b)
		{
			for(int i = 0, ilen = Connections.Length; i < ilen; i++)
			{
				Connection conn = Connections[i];

				// Matches either order and returns the first match, or null when none exists; a
				// disabled connection is still returned.
				if((conn.OutpostA == a && conn.OutpostB == b) || (conn.OutpostB == a && conn.OutpostA == b))
					return conn;
			}
			return null;
		}
	}
}
