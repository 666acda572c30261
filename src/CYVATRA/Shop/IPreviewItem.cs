/*
 * An item that states whether a preview is allowed and which prefab the shop previews.
 */
using UnityEngine;

namespace CYVATRA.Shop
{
    public interface IPreviewItem
    {
        bool AllowPreview { get; }
        GameObject ShopPreviewPrefab { get; }
    }
}
