namespace CYVATRA.Show.Tricks
{
    using UnityEngine;

    /// <summary>
    /// Class for available Static Coins.
    /// Static Coins are coins that are already in the level and can be picked up.
    /// </summary>
    [RequireComponent(typeof(Obstacle))]
    [AddComponentMenu("CYVATRA/Show/Objective/CollectibleCoinStatic")]
    public sealed class CollectibleCoinStatic : AbstractCollectibleCoin
    {
    }
}
