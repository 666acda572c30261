using UnityEngine;

/// <summary>
/// Marks where a costume's bubble trail hangs. Before the costume is destroyed the trail is taken
/// off it, so it is not destroyed along with the costume.
/// </summary>
[AddComponentMenu("CYVATRA/Dolphin/BubbleTrailAnchor")]
public class BubbleTrailAnchor : MonoBehaviour
{
    public void RemoveBubbelTrail()
    {
        transform.DetachChildren();
    }
}
