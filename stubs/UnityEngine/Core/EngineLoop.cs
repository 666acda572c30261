// Stand-in for Unity's player loop and UnityEngine.Time (Unity engine API). EngineLoop itself is stand-in only: the host or a test drives frames with Step/Run and clears everything with Reset.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeNow, unscaledNow, realtimeNow, fixedNow, levelLoadAt;
        internal static bool inFixedStep;
        private static float scale = 1f, delta, unscaledDelta, smoothDelta, fixedDelta = 0.02f;
        private static int frames;

        public static float time { get { return (float)(inFixedStep ? fixedNow : timeNow); } }
        public static float deltaTime { get { return inFixedStep ? fixedDelta : delta; } }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float realtimeSinceStartup { get { return (float)realtimeNow; } }
        public static float smoothDeltaTime { get { return smoothDelta; } }
        public static float fixedTime { get { return (float)fixedNow; } }
        public static float fixedUnscaledDeltaTime { get { return scale == 0f ? fixedDelta : fixedDelta / scale; } }
        public static float timeSinceLevelLoad { get { return (float)(timeNow - levelLoadAt); } }
        public static int frameCount { get { return frames; } }
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedDelta; }
            set { fixedDelta = value > 0.0001f ? value : 0.0001f; }
        }

        internal static void Advance(float dt)
        {
            frames++;
            unscaledDelta = dt;
            unscaledNow += dt;
            realtimeNow += dt;
            delta = dt * scale;
            timeNow += delta;
            smoothDelta = frames == 1 ? delta : smoothDelta + (delta - smoothDelta) * 0.2f;
        }

        internal static void ResetClock()
        {
            timeNow = unscaledNow = realtimeNow = fixedNow = levelLoadAt = 0;
            inFixedStep = false;
            scale = 1f;
            delta = unscaledDelta = smoothDelta = 0f;
            fixedDelta = 0.02f;
            frames = 0;
        }
    }

    /// <summary>Stand-in only: drives the frame loop that Unity's player runs.</summary>
    public static class EngineLoop
    {
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Hooks for other engine parts: after the scripts' FixedUpdate (physics), before OnGUI, and at the very end of a frame.</summary>
        public static event Action AfterFixedUpdate;
        public static event Action BeforeOnGUI;
        public static event Action AfterOnGUI;
        public static event Action FrameEnded;

        /// <summary>True while the loop is inside Step.</summary>
        public static bool InFrame { get; private set; }

        /// <summary>One frame: time, scene loads, Start, FixedUpdate and physics steps, triggers, Update, coroutines, invokes, LateUpdate, OnGUI, end of frame.</summary>
        public static void Step(float deltaTime)
        {
            if (InFrame) throw new InvalidOperationException("EngineLoop.Step called from inside a frame");
            InFrame = true;
            try
            {
                Time.Advance(deltaTime < 0f ? 0f : deltaTime);
                SceneManagement.SceneManager.ProcessPendingLoads();
                Coroutines.PollOperations();
                Engine.RunStarts();
                double fixedStep = Time.fixedDeltaTime;
                while (Time.fixedNow + fixedStep <= Time.timeNow + 1e-7)
                {
                    Time.fixedNow += fixedStep;
                    Time.inFixedStep = true;
                    try
                    {
                        Engine.RunMessage("FixedUpdate");
                        PhysicsStep.Simulate((float)fixedStep);
                        Raise(AfterFixedUpdate);
                        Engine.fixedStepCount++;
                        Coroutines.ResumeFixed();
                    }
                    finally { Time.inFixedStep = false; }
                    Engine.RunStarts();
                }
                PhysicsStep.CheckTriggers();
                Engine.RunMessage("Update");
                Coroutines.ResumeFrame();
                Invokes.Run();
                Engine.RunMessage("LateUpdate");
                Engine.ProcessDestroys();
                Raise(BeforeOnGUI);
                Engine.RunMessage("OnGUI");
                Raise(AfterOnGUI);
                Engine.inEndOfFrame = true;
                try { Coroutines.ResumeEndOfFrame(); }
                finally { Engine.inEndOfFrame = false; }
                Engine.ProcessDestroys();
                Coroutines.PollOperations();
                Raise(FrameEnded);
            }
            finally { InFrame = false; }
        }

        private static void Raise(Action a)
        {
            if (a == null) return;
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static void Run(int frames, float dt = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Step(dt);
        }

        /// <summary>For tests: destroys every object at once (OnDisable/OnDestroy run), drops coroutines, invokes, cached resources and scene state, and sets Time back to 0. PlayerPrefs are kept.</summary>
        public static void Reset()
        {
            Engine.ResetAll();
            Coroutines.Clear();
            Invokes.Clear();
            Resources.ClearCache();
            PhysicsStep.Clear();
            SceneManagement.SceneManager.ResetState();
            Time.ResetClock();
            QuitRequested = false;
            InFrame = false;
        }

        /// <summary>Sends OnApplicationPause(paused) to every active behaviour, as Unity does when the app is paused or resumed.</summary>
        public static void SendApplicationPause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); }

        /// <summary>Sends OnApplicationFocus(focused) to every active behaviour.</summary>
        public static void SendApplicationFocus(bool focused) { Engine.SendToAll("OnApplicationFocus", focused); }
    }
}
