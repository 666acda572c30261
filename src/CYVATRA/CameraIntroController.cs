/*
 * Exposes the Animator on the same GameObject, looking it up with GetComponent on first read and
 * caching the result.
 */
namespace CYVATRA
{
    using UnityEngine;
    using CYVATRA.Game;
    using elbeRo.General;

    public class CameraIntroController : CachedMonoBehaviour
    {
        private Animator cachedAnimator;

        public Animator Animator
        {
            get
            {
                // A null cache, whether initial or after assigning null, causes a fresh lookup on
                // the next read.
                if (cachedAnimator == null)
                {
                    cachedAnimator = GetComponent<Animator>();
                }

                return cachedAnimator;
            }
            set
            {
                cachedAnimator = value;
            }
        }
    }
}
