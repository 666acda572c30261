/*
 * Base for children receiving OnRemove and OnCreate messages; defaults do nothing.
 */
using elbeRo.General;

namespace CYVATRA.Show.Tricks {

  public class ObstacleEffect: CachedMonoBehaviour {

    protected virtual void OnRemove(bool tween) {
    }

    protected virtual void OnCreate(bool tween) {
      
    }

  }

}
