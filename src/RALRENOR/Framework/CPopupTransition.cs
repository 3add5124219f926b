/*
 * Animates a popup in and out. Start stores the popup's place and parks it at FAR_AWAY, then the
 * first Update plays ShowAnimation and puts it back, and Hide plays HideAnimation. It needs an
 * Animator on the same object.
 */
using UnityEngine;
using System.Collections;

namespace RALRENOR.Framework
{
    public class CPopupTransition : MonoBehaviour
    {
        private Animator animator;
        private bool initialized;

        private const float FAR = 1.7014117e+38f;
        private Vector3 FAR_AWAY = new Vector3(FAR, FAR, FAR);

        private Vector3 savedPos;

        public string ShowAnimation = "Show";
        public string HideAnimation = "Hide";


        void Start()
        {
            savedPos = transform.localPosition;
            // Keeps the popup out of view until the show animation starts on the first Update.
            transform.localPosition = FAR_AWAY;
            animator = GetComponent<Animator>();
        }

        IEnumerator Activate()
        {
            yield return new WaitForSeconds(0.1f);
            gameObject.SetActive(true);
        }

        void Update()
        {
            if (!initialized)
            {
                animator.Play(ShowAnimation);
                initialized = true;
                transform.localPosition = savedPos;
            }
        }

        public void Hide()
        {
            animator.Play(HideAnimation);
        }
    }
}
