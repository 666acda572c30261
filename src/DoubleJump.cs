using CYVATRA.PowerUp;
using elbeRo.Pooling;
using UnityEngine;

/// <summary>
/// Double-jump power-up: once a jump has left the water, a new swipe boosts the dolphin again for
/// up to Time seconds (DolphinSwipeControl runs it); it is spent until the dolphin is back in the
/// water.
/// </summary>
public class DoubleJump : PowerUpItem
{
    [SerializeField]
    private float time = 0.5f;

    [SerializeField]
    private GameObject usedEffectPrefab;

    public bool Available { get; set; }
    public bool Started { get; set; }
    public bool UsedEffectPlayed { get; set; }
    public float CurrentTime { get; set; }
    public float Time { get { return time; } }

    /// <summary>
    /// Shows the boost's effect at the dolphin.
    /// </summary>
    public void ShowUsedEffect(Rigidbody body)
    {
        if (usedEffectPrefab && body)
        {
            GameObjectPool.Instantiate(usedEffectPrefab, null, body.position);
        }
    }
}
