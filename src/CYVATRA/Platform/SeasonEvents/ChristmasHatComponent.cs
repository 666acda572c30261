/*
 * Season-event component, listed in the component menu as "Christmas Hat", that holds a required
 * hat object and the name of the node to attach it to, Attach_Hat by default.
 */
using elbeRo;
using elbeRo.Attributes;
using UnityEngine;
using elbeRo.AssetVerifier.Attributes;

namespace CYVATRA.Platform.SeasonEvents
{
    [AddComponentMenu("Christmas Hat")]
    public sealed class ChristmasHatComponent : AbstractSeasonEventComponent
    {
        [SerializeField, VerifyNotNull]
        private GameObject santaHat;

        [SerializeField]
        private string attachNodeName = "Attach_Hat";

        public override void OnSpecialBehaviour()
        {
        }
    }
}
