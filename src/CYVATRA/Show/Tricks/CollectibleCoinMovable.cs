namespace CYVATRA.Show.Tricks
{
    using UnityEngine;

    /// <summary>
    /// Class for available Movable Coins.
    /// </summary>
    [RequireComponent(typeof(Obstacle))]
    [AddComponentMenu("CYVATRA/Show/Objective/CollectibleCoinMovable")]
    public sealed class CollectibleCoinMovable : AbstractCollectibleCoin
    {
    }
}
