/*
 * Spawns a pooled target indicator under the active HUD, points it at a transform and links it to
 * sibling Obstacle or FireFighterHelmet components. Activate runs Execute only when addOnAwake is
 * set, and Execute can also be called directly. Execute ends by destroying this component, so each
 * component runs it once. When an instance was created, the other components on this GameObject
 * receive it through an optional "InitIndicator" message.
 */
namespace CYVATRA.UI
{
    using CYVATRA.Show.Tricks;
    using CYVATRA.UI.Menu;
    using System;

    using elbeRo.General;
    using elbeRo.Legacy.NGUIExtensions.Base;
    using elbeRo.Pooling;

    using UnityEngine;

    [AddComponentMenu("HUD/Add target indicator")]
    public sealed class AddTargetIndicator : CachedMonoBehaviour
    {
        [SerializeField]
        private SerializedSprite image;
        [SerializeField]
        private GameObject prefab;
        [SerializeField]
        private Transform target;
        /// <summary>
        /// Set only by Execute, and stays null when prefab is missing or no HUD is active.
        /// </summary>
        private GameObject indicatorInstance;
        [SerializeField]
        private bool addOnAwake = true;
        [SerializeField]
        private bool showFail = true;

        /// <summary>
        /// With addOnAwake false nothing happens here, and Execute must be called directly.
        /// </summary>
        public void Activate()
        {
            if (this.addOnAwake)
            {
                this.Execute();
            }
        }

        public void Execute()
        {
            if (this.prefab != null)
            {
                AbstractHUDMenu currentHUD = AbstractHUDMenu.CurrentHUD;
                if (currentHUD != null)
                {
                    Transform parent = currentHUD.transform;
                    // The indicator goes under the HUD's PoiContainer when there is one, otherwise
                    // directly under the HUD transform.
                    Transform poiContainer = currentHUD.PoiContainer;
                    if (poiContainer != null)
                    {
                        parent = poiContainer;
                    }
                    this.indicatorInstance = GameObjectPool.Instantiate(this.prefab, parent, null, null, null);
                    // Sets the instance's local scale to the prefab's, so it does not depend on
                    // what the pooled instantiation under this parent left it at.
                    this.indicatorInstance.transform.localScale = this.prefab.transform.localScale;
                    UITargetIndicator component = this.indicatorInstance.GetComponent<UITargetIndicator>();
                    if (component != null)
                    {
                        // Falls back to this object's own transform when no explicit target is
                        // set.
                        component.Target = (this.target != null) ? this.target : base.cachedTransform;
                        if (this.Image != null)
                        {
                            component.SetImage(this.Image);
                        }
                    }
                    // When an Obstacle sits on the same object, the indicator is registered on it
                    // and gets the obstacle's trick id and the showFail flag.
                    Obstacle obstacle = base.GetComponent<Obstacle>();
                    if (obstacle)
                    {
                        obstacle.indicator = component;
                        component.SetTrickId(obstacle.id);
                        component.ShowFail = this.showFail;
                    }
                    FireFighterHelmet helmet = base.GetComponent<FireFighterHelmet>();
                    if (helmet)
                    {
                        helmet.Indicator = component;
                    }
                }
                else
                {
                    Debug.LogWarning("no active hud!", base.gameObject);
                }
            }
            // The message goes only to components on this GameObject and needs no receiver; it is
            // skipped when no instance was created.
            if (this.indicatorInstance != null)
            {
                base.SendMessage("InitIndicator", this.indicatorInstance, SendMessageOptions.DontRequireReceiver);
            }
            // Removes only this component, not the GameObject, so the indicator and its links stay
            // in place.
            UnityEngine.Object.Destroy(this);
        }

        public void SetActiveIndicator(bool active)
        {
            if (this.indicatorInstance)
            {
                this.indicatorInstance.SetActive(active);
            }
        }

        public SerializedSprite Image
        {
            get => 
                this.image;
            set => 
                this.image = value;
        }
    }
}
