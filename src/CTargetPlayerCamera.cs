/*
 * Orbits the camera around a target every frame at a fixed compass angle, distance and height, and
 * aims it just past the target. Start chooses the target from a scene prefab when one is assigned,
 * and Update recomputes the camera pose each frame from the public settings.
 */
using UnityEngine;

public class CTargetPlayerCamera : MonoBehaviour
{
	public Transform m_Target;
	public Vector3 m_TargetDelta;
	public float m_Distance;
	public float m_Elevation;
	public float m_AngleAround;

	Camera m_Camera;
	Vector3 m_CamDir;

	public GameObject m_SceneTargetPrefab;
	GameObject m_SceneTargetInst;

	// Use this for initialization
	void Start ()
	{
		m_Camera = GetComponent<Camera>();
		if (m_SceneTargetPrefab != null)
		{
			// If no scene object has the prefab's name, a copy is spawned and followed; otherwise
			// the prefab's own transform is used.
			if (GameObject.Find(m_SceneTargetPrefab.name) == null)
			{
				m_SceneTargetInst = Instantiate(m_SceneTargetPrefab, m_SceneTargetPrefab.transform.localPosition, Quaternion.identity) as GameObject;
				m_Target = m_SceneTargetInst.transform;
			}
			else
			{
				m_Target = m_SceneTargetPrefab.transform;
			}
		}
	}
	
	void TargetPlayer()
	{
		if (m_Target == null)
			return;

		    Vector3	from;
			Vector3	to;
			
			from = m_Target.localPosition;
			to = m_Target.localPosition;

			// Unit direction on the horizontal plane for m_AngleAround degrees: 0 points along +X
			// and 90 along +Z.
			m_CamDir.x = Mathf.Cos( m_AngleAround * Mathf.Deg2Rad );
			m_CamDir.y = 0.0f;
			m_CamDir.z = Mathf.Sin( m_AngleAround * Mathf.Deg2Rad );
			to = to + m_CamDir;

			Vector3 dir = to - from;
			dir.Normalize();
			// dir equals m_CamDir, so the camera sits 1 + m_Distance from the target. For example,
			// angle 0 and distance 5 give target + (6, 0, 0) before elevation.
			Vector3 cameraPosition = to + dir * m_Distance;
			cameraPosition = cameraPosition + (m_Target.up * m_Elevation);
			m_Camera.transform.localPosition = cameraPosition;
			m_Camera.transform.LookAt(to + m_TargetDelta, Vector3.up);
	}

	// Update is called once per frame
	void Update ()
	{
		TargetPlayer();
	}
}
