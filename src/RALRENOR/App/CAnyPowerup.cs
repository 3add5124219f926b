using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
public class CAnyPowerup : MonoBehaviour {

	public CPowerup[] m_Powerups;
	
	CanvasGroup _group;
	// Use this for initialization
	void Start ()
	{
		_group = GetComponent<CanvasGroup>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		int count = m_Powerups.Length;
		for(int cn=0; cn<count; cn++)
		{
			if (m_Powerups[cn].OwnedCount==0)
			{
				_group.alpha=1;
				return;
			}
		}
		
		_group.alpha=0;
	}
}
}
