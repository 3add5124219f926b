/*
 * Moves a UI floater by tweening its local position and uniform scale, after SetPosition sets
 * where it starts and which motion it follows. RISE_UP climbs 40 units over 1.5 s, then destroys
 * itself. The two CENTER_TO motions move to the parent's origin over 1 s and grow to triple size.
 * They then turn into a second leg toward the backpack or powerups position supplied by
 * CFloaterManager, and can open the item-collected tutorial panel. While the game is paused the
 * timer does not advance, so the tween freezes.
 */
using System;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace RALRENOR.App
{
    public class CFloater : MonoBehaviour
    {
        /// <summary>
        /// CFloaterManager matches this against the requested type to pick the prefab.
        /// </summary>
        public eFloaterType m_Type;

        public Motion m_FloatMotion;

        public string m_TutorialText;

        [TextArea(3, 3)]
        public string m_TutorialText2;

        /// <summary>
        /// When set, the tutorial shows only while this is false; when null, it shows every time.
        /// </summary>
        public CPropertyBool m_TutorialSeen;

        public bool m_bHighPriority;

        private float _startScale;

        private float _endScale;

        private Motion _motion;

        private float _duration;

        private float _time;

        private Vector3 _target;

        private Vector3 _start;

        private Vector3 _vec3;

        private GameObject _panel;

        public enum eFloaterType
        {
            POINTS,
            BRAINS,
            HEADSHOT,
            D_BATTERY,
            DUCT_TAPE,
            GIANT_SCOPE,
            GUNPOWDER,
            KNIFE,
            LASER_POINTER,
            PUTTY,
            PVC_PIPE,
            RUBBER_STOPPER,
            SLINGSHOT,
            SNIPER_AMMO,
            TWINE,
            WALKIE_TALKIE,
            WEED_WHACKER,
            LASER_SIGHT
        }

        public enum Motion
        {
            RISE_UP,
            CENTER_TO_BACKPACK,
            CENTER_TO_POWERUPS,
            FLY_OFF_SCREEN
        }

        public void SetPosition(Vector3 start)
        {
            base.transform.position = start;
            // The start is read back in local space after placing by world position, so targets
            // and easing all work in the parent's coordinates.
            _start = base.transform.localPosition;
            _time = 0f;
            // A copy, so Update can switch _motion to the second leg without changing the
            // configured motion.
            _motion = m_FloatMotion;
            switch (_motion)
            {
                case Motion.CENTER_TO_BACKPACK:
                case Motion.CENTER_TO_POWERUPS:
                    // A local zero is the parent's origin.
                    _target = Vector3.zero;
                    _duration = 1f;
                    _startScale = 1f;
                    _endScale = 3f;
                    return;
                case Motion.FLY_OFF_SCREEN:
                    // Set directly, this motion heads to the parent's origin; only the second leg
                    // of the CENTER_TO motions uses the manager's positions.
                    _target = Vector3.zero;
                    _duration = 1f;
                    _startScale = 1.5f;
                    _endScale = 0.75f;
                    return;
                case Motion.RISE_UP:
                    _duration = 1.5f;
                    _target = _start;
                    // Example: a start y of 100 gives a target y of 140.
                    _target.y += 40f;
                    _startScale = 0.5f;
                    _endScale = 1f;
                    return;
                default:
                    return;
            }
        }

        private void ShowTutorial()
        {
            if (m_TutorialSeen != null)
            {
                if (m_TutorialSeen.Value)
                {
                    return;
                }
                m_TutorialSeen.Value = true;
            }
			Debug.Log("ShowTutorial");
            CFloaterManager cFloaterManager = base.GetComponentInParent<CFloaterManager>();
            this._panel = cFloaterManager.m_ItemCollectedPanel.gameObject;
            this._panel.SetActive(true);
            this._panel.GetComponent<Animator>().SetBool("In", true);
            // From here _panel is the Background child, whose rotation Update copies onto the
            // floater while it is active.
            this._panel = this._panel.FindChildPath("Background");
            Text headerText = this._panel.FindChildPath("HeaderText").GetComponent<Text>();
            Text mainText = this._panel.FindChildPath("MainText").GetComponent<Text>();
            headerText.text = this.m_TutorialText;
            mainText.text = this.m_TutorialText2;
            this._panel.FindChildPath("XButton").GetComponent<CPropertyToggle>().UpdatePropertyToggle();
        }

        private void Update()
        {
            if (_panel != null && this._panel.activeSelf)
            {
                base.transform.rotation = this._panel.transform.rotation;
            }
            if (CRequired.Lookup<CGameManager>().IsPaused)
            {
                return;
            }
           
            _time += Time.deltaTime;
            if (_time >= _duration)
            {
                // The first leg ends by turning in place into the second leg, restarting the timer
                // instead of destroying the floater.
                if (_motion == Motion.CENTER_TO_BACKPACK || _motion == Motion.CENTER_TO_POWERUPS)
                {
                    _time = 0f;
                    _duration = 1f;
                    _start = base.transform.localPosition;
                    _target = ((_motion != Motion.CENTER_TO_BACKPACK) ? CFloaterManager.GetPowerupsPos() : CFloaterManager.GetBackpackPos());
                    // Scale carries on from the first leg's end, so 3 shrinks to 0.5.
                    _startScale = _endScale;
                    _endScale = 0.5f;
                    _motion = Motion.FLY_OFF_SCREEN;
                    if (this.m_TutorialText != string.Empty)
                    {
                        this.ShowTutorial();
                    }
                }
                else
                {
                    // RISE_UP and the second leg end here.
                    UnityEngine.Object.Destroy(base.gameObject);
                    return;
                }
            }
            // Example: 0.75 s into a 1.5 s leg gives 0.5.
            float progress = this._time / this._duration;
            this._vec3 = base.transform.localPosition;
            this._vec3.x = CEase.Cubic.Out(this._start.x, this._target.x, progress);
            if (this._motion != Motion.FLY_OFF_SCREEN)
            {
                this._vec3.y = CEase.Cubic.Out(this._start.y, this._target.y, progress);
            }
            else
            {
                // y uses the In curve on this leg while x keeps Out, so the two axes move at
                // different rates and the path bends.
                this._vec3.y = CEase.Cubic.In(this._start.y, this._target.y, progress);
            }
            base.transform.localPosition = this._vec3;
            this._vec3.x = (this._vec3.y = (this._vec3.z = CEase.Cubic.InOut(this._startScale, this._endScale, progress)));
            base.transform.localScale = this._vec3;
        }
    }
}
