/*
 * Holds a name paired with an image URL as public fields.
 */
namespace SelriNex.Unity.Base.SDK
{
    using UnityEngine;

    public class PackageImageEntry
    {
        public string name;

        public string imageUrl;
    }
}
