using CYVATRA.Ads;
using CYVATRA.Events;
using UnityEngine;

/// <summary>
/// Singleton shell with no members.
/// </summary>
public sealed class UnityAdsCYVATRA : MonoBehaviourSingleton<UnityAdsCYVATRA>
{
}
