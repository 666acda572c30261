/*
 * Calls Reset on the IceHockeyPuck whose collider enters with the target tag; that collider must
 * carry an IceHockeyPuck, since the lookup is used unchecked.
 */
using UnityEngine;
using elbeRo.Attributes;
using UnityEngine.Serialization;
namespace CYVATRA.Show.Tricks {

    public sealed class HockeyPuckResetTrigger : elbeRo.General.CachedMonoBehaviour {

        [SerializeField, FormerlySerializedAs("tag"), Tag]
        private string targetTag = "Untagged";

        void OnTriggerEnter(Collider col) {
            if (col.CompareTag(targetTag)) {
                IceHockeyPuck puck = col.GetComponent<IceHockeyPuck>();
				puck.Reset();
            }
        }
    }
}
