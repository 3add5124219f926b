using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Short-lived marker that removes itself after about one frame at 30 fps.
/// </summary>
public class CTargetReticle : MonoBehaviour {

    private MeshRenderer m_MR;

    public float m_TimeBeforeKill;

	// Use this for initialization
	void Start () {

        // 1/30 s, roughly 0.033 seconds of visibility.
        m_TimeBeforeKill = 1.0f / 30.0f;

        StartCoroutine (WaitBeforeDisplay());
		
	}
	
    private IEnumerator WaitBeforeDisplay()
    {
        yield return new WaitForSeconds(m_TimeBeforeKill);

        Destroy(this.gameObject);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
