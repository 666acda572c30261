/*
 * Obstacle that, once finished, fades its indicator and then dissolves after a delay. A single
 * timer coroutine drives the dissolve, and game pause events pause or resume it.
 */
using System.Collections;
using elbeRo;
using elbeRo.General;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Platform;
using elbeRo.Singleton;
using CYVATRA.Game;
using CYVATRA.UI;
using UnityEngine;

namespace CYVATRA.Show.Tricks {
  [AddComponentMenu("CYVATRA/Show/Obstacle")]
  public class Obstacle : CachedMonoBehaviour {
    [SerializeField] public int id;
    [HideInInspector] public UITargetIndicator indicator = null;
    [SerializeField] protected float fadeDelay = .5f;
    public float FadeDelay {
      get { return fadeDelay; }
    }
    /// <summary>
    /// Non-null only while a dissolve wait is pending; killed on destroy or restart.
    /// </summary>
    protected elbeRo.General.Coroutine dissolveCoroutine = null;
    protected override void OnEnable() {
      base.OnEnable();
      EventSystem.Instance.AddListener<GamePauseEvent>(HandleGamePauseEvent);
    }
    private void OnDisable() {
      EventSystem.Instance.RemoveListener<GamePauseEvent>(HandleGamePauseEvent);
    }
    private void OnDestroy() {
      if (dissolveCoroutine != null) {
        dissolveCoroutine.KillCoroutine();
        dissolveCoroutine = null;
      }
    }
    /// <summary>
    /// Marks the trick as no longer new under the key "IsNewTrick" plus id, e.g. "IsNewTrick3" for
    /// id 3. On success the indicator fades at once and sparkles; on failure it fades over 2.
    /// </summary>
    public void FadeAndDestroy(bool success) {
      PlayerPrefsManager.SetBool("IsNewTrick"+id, false);
      if (indicator) {
        if (success) {
          indicator.FadeAndDestroy(0f);
          indicator.Sparkle();
        } else {
          indicator.FadeAndDestroy(2f);
        }
      }
      // A repeated call kills the running wait, so the delay restarts from zero.
      if (dissolveCoroutine != null) {
        dissolveCoroutine.KillCoroutine();
        dissolveCoroutine = null;
      }
      dissolveCoroutine = elbeRo.General.Coroutine.Create(WaitAndDissolve(fadeDelay));
    }
    /// <summary>
    /// After the delay, children hear OnObstacleFading, then OnRemove(true), which ObstacleEffect
    /// subclasses handle.
    /// </summary>
    protected virtual IEnumerator WaitAndDissolve(float delay) {
      yield return new WaitForSeconds(delay);
      gameObject.BroadcastMessage("OnObstacleFading", SendMessageOptions.DontRequireReceiver);
      BroadcastMessage("OnRemove", true, SendMessageOptions.DontRequireReceiver);
      dissolveCoroutine = null;
    }
    /// <summary>
    /// Pause events are ignored when no dissolve is pending.
    /// </summary>
    private void HandleGamePauseEvent(GamePauseEvent ev) {
      if (dissolveCoroutine != null) {
        if (ev.Paused) {
          dissolveCoroutine.Pause();
        } else {
          dissolveCoroutine.Continue();
        }
      }
    }
  }

}
