/*
 * Goal trigger under a hockey obstacle. The first collider with the target tag to enter while the
 * parent's objective is incomplete completes that objective for the dolphin. It then marks the
 * puck complete and fades out the parent obstacle. The direct parent must carry both an Objective
 * and an Obstacle.
 */
using CYVATRA.Game;
using CYVATRA.Game.Dolphin;
using UnityEngine;
using elbeRo.Audio;
using elbeRo.Singleton;
using elbeRo.Attributes;

namespace CYVATRA.Show.Tricks {
    public sealed class IceHockeyGoalTarget : MonoBehaviour {

        [SerializeField, Tag]
        string targetTag = "Untagged";

        Objective objective;

        void Start() {
            objective = transform.parent.GetComponent<Objective>();
        }

        void OnTriggerEnter(Collider col) {

            if (col != null && col.CompareTag(targetTag) && !objective.IsCompleted) {
                objective.SetCompleted(Dolphin.Instance);

                col.GetComponent<IceHockeyPuck>().SetObjectiveComplete();
                transform.parent.GetComponent<Obstacle>().FadeAndDestroy(true);
            }
        }
    }
}
