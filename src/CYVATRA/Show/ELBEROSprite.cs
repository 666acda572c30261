using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Show
{
    /// <summary>
    /// One quad of the audience billboards: the part of the audience texture it shows (uvs, 0..1).
    /// Whoever changes uvs sets isDirty; the quad takes the new uvs at the end of the frame.
    /// </summary>
    public class ELBEROSprite : CachedMonoBehaviour
    {
        public Rect uvs = new Rect(0f, 0f, 1f, 1f);

        [HideInInspector]
        public bool isDirty;

        private void LateUpdate()
        {
            isDirty = false;
        }
    }
}
