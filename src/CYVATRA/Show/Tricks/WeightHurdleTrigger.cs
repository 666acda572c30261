using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Show.Tricks
{
  /// <summary>
  /// Löst das Wackeln einer WeightHurdle aus, wenn der Spieler drankommt.
  /// </summary>
  public sealed class WeightHurdleTrigger : CachedMonoBehaviour
	{
    /// <summary>
    /// Maximaler Winkel, den das Hurdle einnehmen soll.
    /// </summary>
    [SerializeField] private float maxAngle = 30f;

    /// <summary>
    /// Überprüft, ob der Spieler das Hurdle zum Wackeln bringt.
    /// </summary>
    /// <param name="other">Das andere Objekt im Trigger.</param>
    private void OnTriggerEnter(Collider other)
    {
      handleHurdleRotation(other);
    }

    /// <summary>
    /// Überprüft, ob der Spieler das Hurdle zum Wackeln bringt.
    /// </summary>
    /// <param name="other">Das andere Objekt im Trigger.</param>
    private void OnTriggerStay(Collider other)
    {
      // Runs every step while the player stays, restarting the swing toward the player's current
      // side.
      handleHurdleRotation(other);
    }

    /// <summary>
    /// Stößt die Bewegung der Hürde an.
    /// </summary>
    /// <param name="other">Das andere Objekt im Trigger.</param>
    private void handleHurdleRotation(Collider other)
    {
      if (other.gameObject.CompareTag("Player"))
      {
        float width = GetComponent<Collider>().bounds.size.x;
        float playerDistance = other.gameObject.transform.position.x - cachedTransform.position.x;
        // Distance is measured on world x only, as a fraction of the half width: 1 at the right
        // edge, -1 at the left.
        float normalizedPlayerDistance = playerDistance / (width / 2f);

        //clamp to a valid range
        if (normalizedPlayerDistance > 1f) normalizedPlayerDistance = 1f;
        if (normalizedPlayerDistance < -1f) normalizedPlayerDistance = -1f;

        // Example: maxAngle 30 with the player a quarter width right of centre (0.5) gives 15°.
        float angle = maxAngle * normalizedPlayerDistance;

        // Requires a WeightHurdle on this object or a parent.
        GetComponentInParent<WeightHurdle>().setTargetRotation(angle);
      }
    }
	}
}
