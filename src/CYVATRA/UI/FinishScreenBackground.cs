/*
 * Sets the finish screen's background material when enabled: if the current level result holds a
 * level, the attached UITexture gets eventBackground for event shows and regularBackground for any
 * other show type.
 */
using UnityEngine;

namespace CYVATRA.UI
{
    [RequireComponent(typeof(UITexture))]
    [AddComponentMenu("CYVATRA/UI/FinishScreenBackground")]
    public sealed class FinishScreenBackground : MonoBehaviour
    {
        public Material eventBackground;
        public Material regularBackground;

        private UITexture texture;

        void OnEnable()
        {
            var level = CYVATRA.Level.LevelManager.CurrentLevelResult.Level;
            if(level)
            {
                texture = GetComponent<UITexture>();
                texture.material = (level.ShowType == CYVATRA.Level.ShowType.EventShow) ? eventBackground : regularBackground;
            }
        }
    }
}
