/*
 * Works out which of the eight wheel sectors the head sits in relative to the spinner, and
 * highlights the matching slot sprite once the head has touched something.
 */
using UnityEngine;

namespace RALRENOR.App {
public class HeadInSlot : MonoBehaviour
{

	private SpriteRenderer[] hilight;
	
	public bool isActive = false;
	
	private int[] slot = { 5, 1, 8, 4, 7, 3, 6, 2 };

	public int winningSlot { get; private set; }
	
	void Start()
	{
		hilight = new SpriteRenderer[8];
		
		for(int i = 0; i < 8; i++)
		{
			hilight[i] = GameObject.Find("Slot" + (i + 1)).GetComponent<SpriteRenderer>();
			hilight[i].enabled = false;
		}
	}
	
	void UpdateHilight()
	{
		for(int i = 0; i < 8; i++)
		{
			hilight[i].enabled = isActive && (i + 1) == winningSlot;
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		isActive = true;
	}
	
	void Update()
	{
		Transform spinner = GameObject.Find("Spinner").transform;
		
		Vector3 dir = this.transform.position - spinner.position;
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		
		// The sector comes from the head's angle minus the spinner's rotation, shifted half a
		// sector and kept positive before the modulo. For example, angle 0 with no spin gives
		// 337.5 / 45, which is index 7, slot 2.
		int index = Mathf.FloorToInt(((697.5f + angle) - spinner.localEulerAngles.z) % 360f / 45);
		
		winningSlot = slot[index];
		
		UpdateHilight();
	}
}
} // RALRENOR.App namespace
