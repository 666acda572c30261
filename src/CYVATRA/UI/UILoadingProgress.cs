/*
 * Fills a sprite to show scene loading progress. The fill reads SceneUtility only while a load
 * operation exists. It never moves backward, because each frame keeps the larger of the new and
 * current values, clamped to 0..1.
 */
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.Utilities;
using UnityEngine;

namespace CYVATRA.UI
{
    [AddComponentMenu("CYVATRA/UI/UILoadingProgress")]
    public sealed class UILoadingProgress : UIBase
    {
        private UISprite sprite;

        protected override void Awake()
        {
            base.Awake();

            sprite = GetComponent<UISprite>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            sprite.fillAmount = SceneUtility.LoadingProgress;
        }

        private void Update()
        {
            var fill = sprite.fillAmount;

            if (SceneUtility.LoadOperation != null)
            {
                fill = SceneUtility.LoadingProgress;
            }

            sprite.fillAmount = Mathf.Clamp01(Mathf.Max(fill, sprite.fillAmount));
        }
    }
}
