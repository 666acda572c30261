/*
 * Defines a component whose Start callback does no work.
 */
using UnityEngine;

[AddComponentMenu("EvdaTia/UI/LoadingScreen")]
public sealed class LoadingScreen : MonoBehaviour
{
    private void Start()
    {
    }
}
