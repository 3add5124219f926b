/*
 * Each frame, shows a row of indicators filled up to an integer property. The first Value slots
 * have their on object active, and the remaining slots have their off object active when an off
 * array is given. The off array is read at the on array's indices, so it must be at least as long.
 */
using UnityEngine;

namespace RALRENOR.App
{
	using Framework;

	public class CUIOnOffByPropIndex : MonoBehaviour 
	{
		public CPropertyInt m_PropertyAsIndex;
		public GameObject[] m_OnIndicatorByIndex;
		public GameObject[] m_OffIndicatorByIndex;

		void Start () 
		{
	
		}
	
		void Update () 
		{
			if (m_PropertyAsIndex != null)
			{
				bool UsesOffIndicator = false;
				if (m_OffIndicatorByIndex != null && m_OffIndicatorByIndex.Length > 0)
				{
					UsesOffIndicator = true;
				}
				int value = m_PropertyAsIndex.Value;
				if (value > 0)
				{
					for (int i = 0; i < m_OnIndicatorByIndex.Length; ++i)
					{
						// This is the same as i < value. With value 3 and five slots, slots 0 to 2
						// are on and slots 3 and 4 are off.
						if (i <= value-1)
						{
							m_OnIndicatorByIndex[i].SetActive (true);
							if (UsesOffIndicator)
							{
								m_OffIndicatorByIndex[i].SetActive(false);
							}
						}
						else
						{	
							m_OnIndicatorByIndex[i].SetActive (false);
							if (UsesOffIndicator)
							{
								m_OffIndicatorByIndex[i].SetActive(true);
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < m_OnIndicatorByIndex.Length; ++i)
					{
						m_OnIndicatorByIndex[i].SetActive (false);
						if (UsesOffIndicator)
						{
							m_OffIndicatorByIndex[i].SetActive(true);
						}
					}
				}
			}
		}
	}
}
