/*
 * Abstract Unity component base for purchasable power-ups: it holds inspector-set id, text, image
 * and in-app purchase item data, plus a runtime bought flag. Subclasses supply the purchase step
 * through Buy and the effect through AttachToTarget.
 */
using elbeRo;
using CYVATRA.Platform.IAP;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.General;
using elbeRo.AssetVerifier.Attributes;

namespace CYVATRA.PowerUp {
    [System.Serializable]
    public abstract class PowerUpBase : CachedMonoBehaviour {
        [SerializeField]
        PowerUpType id;
        [SerializeField]
        string name;
        [SerializeField]
        string description;
        /// <summary>
        /// Marked VerifyNotNull, so this reference is expected to be assigned on the asset.
        /// </summary>
        [SerializeField, VerifyNotNull]
        SerializedSprite image;
        /// <summary>
        /// Read-only through IapItem, unlike the other serialized fields, whose properties also
        /// allow runtime overwrite.
        /// </summary>
        [SerializeField, VerifyNotNull]
        IAPItemSettings iapItem;
        /// <summary>
        /// Not marked SerializeField, so Unity does not save it and it starts false on each load.
        /// </summary>
        bool bought;

        // ### Aliases
        /// <summary>
        /// 缶詰のID.
        /// </summary>
        public PowerUpType Id { get { return this.id; } set { this.id = value; } }

        /// <summary>
        /// 缶詰名.
        /// </summary>
        public string Name { get { return this.name; } set { this.name = value; } }

        /// <summary>
        /// 缶詰の説明.
        /// </summary>
        public string Description { get { return this.description; } set { this.description = value; } }

        /// <summary>
        /// 缶詰の画像 (ポートレート).
        /// </summary>
        public SerializedSprite Image { get { return this.image; } set { this.image = value; } }

        /// <summary>
        /// 現在のデータにて、購入フラグをtrueにして良いか.
        /// </summary>
        public bool Bought { get { return this.bought; } set { this.bought = value; } }

        /// <summary>
        /// 購入を扱うアイテムのデータ.
        /// </summary>
        public IAPItemSettings IapItem { get { return this.iapItem; } }

        /// <summary>
        /// The base holds no purchase logic; each subclass defines how buying proceeds.
        /// </summary>
        public abstract void Buy();
        /// <summary>
        /// オブジェクトに付与する.
        /// </summary>
        public abstract void AttachToTarget(GameObject target, ref List<GameObject> result);
    }
}
