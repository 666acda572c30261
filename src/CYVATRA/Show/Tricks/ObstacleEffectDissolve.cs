/*
 * Dissolve effect that drives the "_SliceAmount" shader value on all child materials exposing it.
 * The value is set to 1 in Awake and ramps to 0 over fadeTime. An OnRemove message ramps it back
 * to 1 and then destroys the object.
 */
using elbeRo.General;
using elbeRo.Pooling;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CYVATRA.Show.Tricks {

  public sealed class ObstacleEffectDissolve: ObstacleEffect {

    private Renderer[] renderers;
    private List<Material> materials = new List<Material>();
    private State state = State.In;
    private float currentFadeTime;
    private float fadeTime = 0.5f;

    protected override void Awake() {
      base.Awake();
      // Includes inactive children. Materials lacking "_SliceAmount" are skipped.
      renderers = GetComponentsInChildren<Renderer>(true);

      foreach (var r in renderers) {
        if (r) {
          materials.AddRange(
            r.materials.Where(m => m.HasProperty("_SliceAmount"))
          );
        }
      }

      SetSliceAmount(1.0f);
    }

    private void OnDestroy() {
      // Renderer.materials yields per-renderer material instances, so those with the slice
      // property are destroyed here.
      var rends = GetComponentsInChildren<Renderer>(true);
      foreach (var r in rends) {
        if (r) {
          var mats = r.materials.Where(m => m.HasProperty("_SliceAmount"));
          foreach (var m in mats)
            Destroy(m);
        }
      }
      materials.Clear();
    }

    private void Update() {
      // With fadeTime 0.5, a currentFadeTime of 0.25 gives a slice of 0.5 when fading in. Once
      // past fadeTime, the slice snaps to 0 and the state goes idle.
      if (state == State.In) {
        currentFadeTime += Time.deltaTime;
        if (currentFadeTime <= fadeTime) {
          float ratio = Mathf.Lerp(1f, 0f, currentFadeTime / fadeTime);
          SetSliceAmount(ratio);
        }
        else {
          currentFadeTime = 0;
          state = State.None;
          SetSliceAmount(0f);
        }
      }
      else if (state == State.Out) {
        // The fade-out uses a strict comparison and destroys the object once fadeTime is reached.
        currentFadeTime += Time.deltaTime;
        if (currentFadeTime < fadeTime) {
          float ratio = Mathf.Lerp(0f, 1f, currentFadeTime / fadeTime);
          SetSliceAmount(ratio);
        }
        else {
          Destroy(gameObject);
        }
      }
    }

    /// <summary>
    /// With no renderers, the object is destroyed at once. Otherwise the fade-out starts from zero
    /// time, and repeat calls during it are ignored.
    /// </summary>
    protected override void OnRemove(bool tween) {
      if (renderers == null || renderers.Length == 0) {
        GameObject.Destroy(gameObject);
      }
      else if (state != State.Out) {
        state = State.Out;
        currentFadeTime = 0f;
      }
    }

    private void SetSliceAmount(float slice) {
      foreach (var mat in materials) {
        mat.SetFloat("_SliceAmount", slice);
      }
    }

    private enum State {
      None,
      In,
      Out,
    }

  }

}
