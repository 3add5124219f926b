/*
 * Turns mouse or touch input over this object's own collider into press and release events. Each
 * frame, Update asks whether the pointer went down over the object and fires OnPress if so. It
 * then uses IsDown to spot the release and Over to choose between OnRelease and OnReleaseOutside.
 * The flags _touched and _released last one frame, since LateUpdate clears them, while _down
 * carries over from press to release.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    /// <summary>
    /// Similar to the uGui version, except CButtonizer does it with a world space collider
    /// </summary>
    public class CButtonizer : MonoBehaviour
    {
        public delegate void ButtonListener(CButtonizer target);

        public RaycastHit Hit { get; private set; }

        public event ButtonListener OnPress;
        public event ButtonListener OnRelease;
        public event ButtonListener OnReleaseOutside;

        bool _touched = false;
        bool _down = false;
        bool _released = false;

        void Start()
        {
            // Touches are reported as mouse events, so the mouse-button checks below also work on
            // touch screens.
            Input.simulateMouseWithTouches = true;
        }

        void Update()
        {
            if (OnPress != null)
            {
                if (_touched || Touched())
                {
                    OnPress(this);
                }
            }

            // IsDown runs first, and it is what sets _released on the frame the button comes up,
            // so the order of these two tests matters.
            if (!IsDown() && _released)
            {
                if (OnRelease != null || OnReleaseOutside != null)
                {
                    if (Over())
                    {
                        if (OnRelease != null)
                        {
                            OnRelease(this);
                        }
                    }
                    else
                    {
                        if (OnReleaseOutside != null)
                        {
                            OnReleaseOutside(this);
                        }
                    }
                }
            }
        }

        void LateUpdate()
        {
            _touched = false;
            _released = false;
        }

        bool Touched()
        {
            if (_touched == true)
            {
                return true;
            }

            return Input.GetMouseButtonDown(0) && Over();
        }

        /// <summary>
        /// Casts from the main camera through the pointer, up to 10000 units and against this
        /// object's layer only, and counts the hit only if it is this object's collider.
        /// </summary>
        bool Over()
        {
            Vector3 pos = Input.mousePosition;
            Ray ray = Camera.main.ScreenPointToRay(pos);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 10000.0f, (1 << gameObject.layer)) && hit.collider.gameObject == gameObject)
            {
                Hit = hit;
                _touched = true;
                // Held only while the button is: the hit test on release leaves it up.
                _down = Input.GetMouseButton(0);
                return true;
            }

            return false;
        }

        public bool IsDown()
        {
            if (_down == false)
            {
                return false;
            }

            if (Touched() == true)
            {
                return true;
            }

            if (Input.GetMouseButtonUp(0))
            {
                _down = false;
                _released = true;
            }

            return _down;
        }
    }
}
