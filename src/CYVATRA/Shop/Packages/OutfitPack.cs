using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.Shop.Packages
{
    /// <summary>
    /// A package of costumes with the skill bonus its entry shows; flipHorizontally mirrors the
    /// preview of the costume at the same index.
    /// </summary>
    public class OutfitPack : AbstractPackage
    {
        [SerializeField]
        private float speed;

        [SerializeField]
        private float airTime;

        [SerializeField]
        private List<bool> flipHorizontally = new List<bool>();

        public float Speed { get { return speed; } }

        public float AirTime { get { return airTime; } }

        public List<bool> FlipHorizontally { get { return flipHorizontally; } }
    }
}
