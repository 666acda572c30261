/*
 * Ball-throwing obstacle that, on dissolving, waits the given delay, then broadcasts the fading
 * and removal messages to its own hierarchy and clears its stored dissolve coroutine, as the base
 * obstacle does.
 */
using System.Collections;
using elbeRo.General;
using UnityEngine;

namespace CYVATRA {
  namespace Show {
    namespace Tricks {

      [AddComponentMenu("CYVATRA/Show/ObstacleBallThrowing")]
      public sealed class ObstacleBallThrowing : Obstacle {
        protected override IEnumerator WaitAndDissolve(float delay) {
          yield return new WaitForSeconds(delay);
          gameObject.BroadcastMessage("OnObstacleFading", SendMessageOptions.DontRequireReceiver);
          BroadcastMessage("OnRemove", true, SendMessageOptions.DontRequireReceiver);
          dissolveCoroutine = null;
        }
      }

    }
  }

}
