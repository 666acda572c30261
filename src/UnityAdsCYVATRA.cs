/*
 * Singleton component, reached through MonoBehaviourSingleton, that declares no members of its
 * own.
 */
using CYVATRA.Ads;
using CYVATRA.Events;
using UnityEngine;
using elbeRo.Singleton;

public sealed class UnityAdsCYVATRA : MonoBehaviourSingleton<UnityAdsCYVATRA>
{
}
