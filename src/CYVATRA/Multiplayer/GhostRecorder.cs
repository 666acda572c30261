/*
 * Records the path of the object it sits on as timed samples. StartRecording resets the buffer and
 * the clock and launches a coroutine that samples position at a fixed interval. StopRecording
 * clears the flag, kills the coroutine and returns the sampled list inside a
 * GhostTricksetRecording.
 */
using System.Collections;
using System.Collections.Generic;
using elbeRo.General;
using elbeRo.Singleton;
using CYVATRA.Level;
using CYVATRA.Show;
using UnityEngine;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Multiplayer
{
  public class GhostRecorder : WeakMonoBehaviourSingleton<GhostRecorder>
  {
    private List<TimePoint> recordedPath;
    private bool recording;
    private float time;
    private Coroutine recordRoutine;

    protected override void OnDestroy()
    {
      base.OnDestroy();
      // Kills a still-running sampler when the recorder is destroyed.
      if (this.recordRoutine == null)
        return;
      this.recordRoutine.KillCoroutine(null);
      this.recordRoutine = null;
    }

    public void StartRecording(float intervall)
    {
      this.recordedPath = new List<TimePoint>();
      this.recording = true;
      this.time = 0.0f;
      this.recordRoutine = Coroutine.Create(this.RecordPath(intervall), true, null);
    }

    public GhostTricksetRecording StopRecording()
    {
      this.recording = false;
      GhostTricksetRecording ghostTricksetRecording = new GhostTricksetRecording();
      // The recording takes the list itself rather than a copy. The next StartRecording allocates
      // a fresh list, so the returned one receives no further samples.
      ghostTricksetRecording.TimePoints = this.recordedPath;
      if (this.recordRoutine != null)
      {
        this.recordRoutine.KillCoroutine(null);
        this.recordRoutine = null;
      }
      return ghostTricksetRecording;
    }

    private IEnumerator RecordPath(float intervall)
    {
      while (this.recording)
      {
        // Paused frames only yield, so no sample is taken. With an interval of 0.5, samples are
        // stamped 0, 0.5, 1.0 and so on, from the accumulated interval rather than a real clock.
        if (!CYVATRAGame.Paused)
        {
          this.recordedPath.Add(new TimePoint(this.cachedTransform.position, this.time));
          yield return new WaitForSeconds(intervall);
          this.time += intervall;
        }
        else
          yield return null;
      }
    }
  }
}
