/*
 * Base for components whose settings are saved as string arrays and restored later. It provides
 * helpers that turn vectors, booleans and object references into text. A reference becomes a
 * '|'-separated path of child indices, counted from the nearest CLevelDesigner parent. Paths are
 * resolved back at the end of the frame by a coroutine that passes the found Transform to a
 * callback. Subclasses supply a component name and a matching GetValues/SetValues pair.
 */
using UnityEngine;
using System.Globalization;

namespace RALRENOR.Framework
{
    public abstract class CSavedBehaviour : MonoBehaviour
    {
        Transform _topContainer;

        public abstract string GetComponentName();
        public abstract string[] GetValues();
        public abstract void SetValues(string[] values);

        /// <summary>
        /// Example: (1.5, -2, 3.49) gives "1.5|-2|3.49", or "2|-2|3" when rounded.
        /// </summary>
        protected string Vec3ToString(Vector3 vector, char seperator = '|', bool roundToInt = false) {
            if (roundToInt) {
                return
                      Mathf.RoundToInt(vector.x) + seperator.ToString()
                    + Mathf.RoundToInt(vector.y) + seperator.ToString()
                    + Mathf.RoundToInt(vector.z);
            }

            return
                  vector.x.ToString(CultureInfo.InvariantCulture) + seperator.ToString()
                + vector.y.ToString(CultureInfo.InvariantCulture) + seperator.ToString()
                + vector.z.ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Expects exactly three parts; fewer throws. Numbers use the invariant culture, as
        /// Vec3ToString writes them.
        /// </summary>
        protected Vector3 StringToVec3(string value, char seperator = '|') {
            string[] values = value.Split(seperator);
            return new Vector3(
                float.Parse(values[0], CultureInfo.InvariantCulture),
                float.Parse(values[1], CultureInfo.InvariantCulture),
                float.Parse(values[2], CultureInfo.InvariantCulture)
            );
        }
        protected string BoolToString(bool value) {
            return (value) ? "T" : "F";
        }
        protected bool StringToBool(string value) {
            // Anything other than exactly "T", including null, reads back as false.
            return (value == "T");
        }
        protected string TransformToPath(MonoBehaviour behaviour) {
            if (behaviour == null) return "-";
            return TransformToPath(behaviour.transform);
        }
        /// <summary>
        /// Walks up to the top container, prefixing each level's GetIndex value. A grandchild at
        /// index 2 under child 0 gives "0|2", the container itself gives an empty string, and null
        /// gives "-".
        /// </summary>
        protected string TransformToPath(Transform xform) {
            if (xform == null) return "-";

            string result = string.Empty;
            Transform topContainer = GetTopContainer();

            while (xform != topContainer) {
                if (result != string.Empty) result = "|" + result;
                result = xform.GetIndex() + result;
                xform = xform.parent;
            }

            return result;
        }
        Transform GetTopContainer() {
            // Cached after the first lookup. It throws when no CLevelDesigner is among the
            // parents, which _findComponent catches and logs.
            if (_topContainer == null) {
                CLevelDesigner designer = GetComponentInParent<CLevelDesigner>();
                _topContainer = designer.transform;
            }

            return _topContainer;
        }

        protected delegate void FoundPathHandler(Transform xform);
        protected void PathToTransform(string path, FoundPathHandler handler) {
            StartCoroutine(FindComponent(path, handler));
        }
        System.Collections.IEnumerator FindComponent(string path, FoundPathHandler handler) {
            // Resolution waits until the end of the current frame before reading the hierarchy.
            yield return new WaitForEndOfFrame();
            _findComponent(path, handler);
        }
        void _findComponent(string path, FoundPathHandler handler) {
            Transform xform = null;

            // "-" resolves to null and the handler is still called. When the container lookup
            // fails, the handler is not called at all.
            if (path != "-") {
                string[] keys = path.Split('|');

                try {
                    xform = GetTopContainer();
                } catch (System.Exception ex) {
                    Debug.Log(ex.Message);
                    return;
                }

                for (int i = 0; i < keys.Length; i++) {
                    // Each key descends one child level, the reverse of TransformToPath: "0|2"
                    // takes child 0, then that child's child 2.
                    xform = xform.GetChild(int.Parse(keys[i]));
                }
            }

            handler(xform);
        }
    }
}
