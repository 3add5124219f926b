/*
 * Draws a star progress bar. SetValues clamps the value to the maximum, places the fill mask width
 * and the counter x between configured zero and full positions, and recolours the bar for locked
 * mode. It also toggles the optional star badges and padlock. UpdateProgress re-applies the
 * inspector fields through the same path.
 */
namespace RALRENOR.App
{
    using UnityEngine;
    using UnityEngine.UI;
    using RALRENOR.Framework;
    using System;

    public class CStarsProgress : MonoBehaviour
    {
        /// <summary>
        /// Tint for the fill bar and pin in locked mode.
        /// </summary>
        private static readonly Color LOCKED_TINT = new Color(0.490f, 1f, 0.600f, 1f);
        private static readonly Color RED_TEXT = new Color(0.38f, 0.10f, 0f, 1f);

        public RectTransform m_FillBarMask;
        public Transform m_Counter;
        public Text m_CounterText;
        public Text m_Total;

        [Space(10f)]
        public int m_Value;

        public int m_MaxValue;
        public bool m_LockedMode = false;

        [Space(10f)]
        public int m_MaskZero;

        public int m_MaskFull;
        public int m_CounterZero;
        public int m_CounterFull;

        public Sprite m_PadlockOpen;
        public Sprite m_PadlockClosed;

        [AdvancedInspector.Inspect]
        private void UpdateProgress()
        {
            SetValues(m_Value, m_MaxValue, m_LockedMode);
        }

        /// <summary>
        /// m_Total is hidden once value reaches maxValue. The counter text shows the raw value, not
        /// the clamped one: value 30 with max 25 gives a full bar, the counter "30" and no total.
        /// </summary>
        public void SetValues(int value, int maxValue, bool locked)
        {
            Debug.Log(System.DateTime.Now + " SET VALUES: " + value + " / " + maxValue);
            m_MaxValue = maxValue;
            m_Total.text = maxValue.ToString();
            m_Value = Mathf.Clamp(value, 0, m_MaxValue);
            m_LockedMode = locked;
            m_Total.gameObject.SetActive(value < maxValue);

            var xform = m_FillBarMask;
            var counter = m_Counter;
            // A maxValue of 0 needs nothing more, so the bar shows full.
            var PROGRESS = m_MaxValue > 0 ? (float)m_Value / m_MaxValue : 1f;
            // With zero at 10, full at 210, value 5 and max 20, progress is 0.25 and the mask
            // width becomes 60.
            SetPosX(counter, Mathf.Lerp(m_CounterZero, m_CounterFull, PROGRESS));
            SetWidth(xform, Mathf.Lerp(m_MaskZero, m_MaskFull, PROGRESS));
            m_CounterText.text = value.ToString();

            var IMG = gameObject.FindChildPath("FillBarMask/FillBar").GetComponent<Image>();
            IMG.color = !locked ? Color.white : LOCKED_TINT;
            IMG = gameObject.FindChildPath("Counter/Tear Drop Pin").GetComponent<Image>();
            IMG.color = !locked ? Color.white : LOCKED_TINT;
            var TXT = gameObject.FindChildPath("Counter/Text").GetComponent<Text>();
            TXT.color = !locked ? RED_TEXT : Color.black;
            var STAR_BADGE = gameObject.FindChildPath("StarBadge");
            var STAR_LOCKED_BADGE = gameObject.FindChildPath("StarBadgeLocked");

            // Both badges are toggled only when the locked badge exists.
            if (STAR_LOCKED_BADGE != null)
            {
                STAR_LOCKED_BADGE.SetActive(locked);
                STAR_BADGE.SetActive(!locked);
            }

            var PADLOCK = gameObject.FindChildPath("Padlock");
            if (PADLOCK != null)
            {
                PADLOCK.SetActive(locked);
                // In locked mode the padlock shows open once the value has reached the maximum.
                if (locked) PADLOCK.GetComponent<Image>().sprite = value < maxValue ? m_PadlockClosed : m_PadlockOpen;
            }
        }

        /// <summary>
        /// Keeps the current height and replaces only the width.
        /// </summary>
        private void SetWidth(RectTransform xform, float value)
        {
            xform.sizeDelta = new Vector2(value, xform.rect.height);
        }

        private void SetPosX(Transform xform, float value)
        {
            xform.localPosition = new Vector3(value, xform.localPosition.y, xform.localPosition.z);
        }
    }
}
