/*
 * Makes a Text label count toward an int property's value, stepping part of the gap each frame and
 * snapping once the step is small.
 */
using UnityEngine;
using UnityEngine.UI;
using RALRENOR;

namespace RALRENOR.Framework
{
    public class CUIPropertyCountUp : MonoBehaviour
    {
		Text m_UIText;
		ePropertyTypes m_Type;
		public CBaseProperty m_RefProp;
		bool m_bDone;
		int m_Counter;

		public string addedCurrencySound;

		void Start()
		{
			m_UIText=GetComponent<Text>();
			isTallyingUp=false;

			if (m_RefProp!=null)
			{
				m_Counter = (m_RefProp as CPropertyInt).Value;
			}
		}

		public bool isTallyingUp{get;set;}

		void Update()
        {
			if (m_RefProp!=null)
			{
				int val = (m_RefProp as CPropertyInt).Value;

				int count = val-m_Counter;

				// Plays the sound on every frame in which the label is still below the value.
				if (count>0)
					MasterAudio.PlaySound(addedCurrencySound);

				// Integer division: a gap of 250 gives 10 per frame, 150 gives 5, and 99 gives 0,
				// which snaps; a gap of -300 gives -15.
				int step=(count/100)*5;

				if (Mathf.Abs(step)<2)
				{
					isTallyingUp=false;
					m_Counter=val;
				}
				else
				{
					isTallyingUp=true;
					m_Counter+=step;
				}
				UpdateLabelWithValue(m_Counter);
			}
        }
		void UpdateLabelWithValue(int value)
		{
			if (m_RefProp is CPropertyInt && m_UIText!=null)
            {
                m_UIText.text = value.ToString("#,##0");
            }
		}

    }
}
