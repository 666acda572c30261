/*
 * Builds a small tutorial graph as JSON files under Resources, loads it through the Resources
 * loader and checks how the tutorial runtime moves through it. Assets maps each file name to its
 * JSON text. Asset wraps a type name and its fields, and Refs turns names into quoted references
 * carrying the Dir prefix. StartTutorial writes every entry to disk before loading the root
 * settings. Each test resets the engine first and then advances the runtime with single
 * EngineLoop.Step calls.
 */
using System.Collections.Generic;
using System.IO;
using CYVATRA.Tutorial;
using CYVATRA.Tutorial.States;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A small tutorial graph, written as Resources assets and run by the game's tutorial runtime:
    /// Start (sets step to 1, then 2) -> Second when Start's actions are finished; Second -> Finish
    /// when step >= 3; any state -> Cancel on the quit trigger.
    /// </summary>
    public class StateMachineTests
    {
        /// <summary>
        /// Dir is both the folder under Resources and the prefix of every reference, so a reference
        /// such as "StateMachineTests/Start" names the file Start.json written there.
        /// </summary>
        private const string Dir = "StateMachineTests/";

        /// <summary>
        /// The keys are file names without ".json", and each reference in the values names another
        /// key of this dictionary. ToCancel has no source because it is listed among the any-state
        /// transitions.
        /// </summary>
        private static readonly Dictionary<string, string> Assets = new Dictionary<string, string>
        {
            ["Tutorial"] = Asset("CYVATRA.Tutorial.TutorialSettings",
                "\"id\": \"test-tutorial\", \"rootGraph\": \"" + Dir + "Machine\", \"parameters\": [\"" + Dir + "step\", \"" + Dir + "quit\"]"),
            ["Machine"] = Asset("CYVATRA.Tutorial.TutorialStateMachine",
                "\"nodes\": [" + Refs("Start", "Second", "Finish", "Cancel") + "], \"defaultState\": \"" + Dir + "Start\", " +
                "\"transitions\": [" + Refs("StartToSecond", "SecondToFinish") + "], \"anyStateTransitions\": [" + Refs("ToCancel") + "]"),
            ["step"] = Asset("elbeRo.StateMachine.Parameters.SerializedParameter", "\"type\": \"Int\""),
            ["quit"] = Asset("elbeRo.StateMachine.Parameters.SerializedParameter", "\"type\": \"Trigger\""),
            ["Start"] = Asset("CYVATRA.Tutorial.States.StartState", "\"actions\": [" + Refs("SetStep1", "SetStep2") + "]"),
            ["Second"] = Asset("CYVATRA.Tutorial.States.TutorialState", "\"saved\": true"),
            ["Finish"] = Asset("CYVATRA.Tutorial.States.FinishState", ""),
            ["Cancel"] = Asset("CYVATRA.Tutorial.States.CancelState", ""),
            ["SetStep1"] = Asset("elbeRo.StateMachine.Actions.SetParameter", "\"parameter\": \"" + Dir + "step\", \"intValue\": 1"),
            ["SetStep2"] = Asset("elbeRo.StateMachine.Actions.SetParameter", "\"parameter\": \"" + Dir + "step\", \"intValue\": 2"),
            ["StartToSecond"] = Asset("CYVATRA.Tutorial.Transitions.TutorialTransition",
                "\"source\": \"" + Dir + "Start\", \"destination\": \"" + Dir + "Second\", \"conditions\": [" + Refs("ActionsFinished") + "]"),
            ["SecondToFinish"] = Asset("CYVATRA.Tutorial.Transitions.TutorialTransition",
                "\"source\": \"" + Dir + "Second\", \"destination\": \"" + Dir + "Finish\", \"conditions\": [" + Refs("StepAtLeast3") + "]"),
            ["ToCancel"] = Asset("CYVATRA.Tutorial.Transitions.TutorialTransition",
                "\"destination\": \"" + Dir + "Cancel\", \"conditions\": [" + Refs("Cancelled") + "]"),
            ["ActionsFinished"] = Asset("CYVATRA.Shared.Conditions.WaitForFinish", ""),
            ["StepAtLeast3"] = Asset("elbeRo.StateMachine.Conditions.ParameterCondition",
                "\"parameter\": \"" + Dir + "step\", \"comparer\": \"GreaterOrEqual\", \"intValue\": 3"),
            ["Cancelled"] = Asset("elbeRo.StateMachine.Conditions.ParameterCondition", "\"parameter\": \"" + Dir + "quit\""),
        };

        private static string Asset(string type, string fields)
        {
            // For example, Asset("X", "\"a\": 1") gives {"type": "X", "fields": {"a": 1}}, and an
            // empty fields string gives an empty fields object.
            return "{\"type\": \"" + type + "\", \"fields\": {" + fields + "}}";
        }

        private static string Refs(params string[] names)
        {
            // Join puts a closing quote, a comma, an opening quote and Dir between the names, and
            // the outer quotes and Dir close the ends. Refs("A", "B") thus gives
            // "StateMachineTests/A", "StateMachineTests/B".
            return "\"" + Dir + string.Join("\", \"" + Dir, names) + "\"";
        }

        /// <summary>
        /// Writes the graph beside the program's other Resources, loads it and starts it on a
        /// runtime behaviour, as the tutorial runtime manager does.
        /// </summary>
        private static TutorialRuntime StartTutorial()
        {
            // The folder is the Resources directory beside the test binaries, where Resources.Load
            // looks for the JSON.
            var folder = Path.Combine(System.AppContext.BaseDirectory, "Resources", Dir);
            Directory.CreateDirectory(folder);
            foreach (var asset in Assets)
            {
                // The files are rewritten on each call, so every test starts from the same graph.
                File.WriteAllText(Path.Combine(folder, asset.Key + ".json"), asset.Value);
            }

            var settings = Resources.Load<TutorialSettings>(Dir + "Tutorial");
            var behaviour = new GameObject("Tutorial").AddComponent<TutorialRuntimeBehaviour>();
            return behaviour.Initialize(settings);
        }

        [Fact]
        public void LoadedGraphRunsTheStartActionsInOrder()
        {
            TestData.ResetEngine();
            var runtime = StartTutorial();

            // Right after initialization, without a frame, the start actions have already run in
            // list order, leaving step at 2.
            Assert.IsType<StartState>(runtime.State);
            Assert.Equal(2, runtime.Controller.GetInt("step"));
            Assert.Equal("test-tutorial", runtime.TutorialSettings.Id);
            // Loading the asset again gives a different object from the runtime's settings, so the
            // runtime works on a separate instance.
            Assert.NotSame(Resources.Load<TutorialSettings>(Dir + "Tutorial"), runtime.TutorialSettings);
        }

        [Fact]
        public void TransitionIsTakenWhenItsParameterConditionHolds()
        {
            TestData.ResetEngine();
            var runtime = StartTutorial();
            var finished = 0;
            runtime.OnFinished += r => finished++;

            // Start's actions are finished, so the first step takes StartToSecond.
            EngineLoop.Step(0.1f);
            Assert.Equal("Second", runtime.State.UniqueName);

            // Step is still 2, below 3, so Second holds.
            EngineLoop.Step(0.1f);
            Assert.Equal("Second", runtime.State.UniqueName);

            runtime.Controller.SetInt("step", 3);
            // Step 3 meets GreaterOrEqual 3, so this step takes SecondToFinish, and OnFinished
            // must fire exactly once.
            EngineLoop.Step(0.1f);
            Assert.IsType<FinishState>(runtime.State);
            Assert.Equal(1, finished);
        }

        [Fact]
        public void AnyStateTriggerCancelsAndIsConsumed()
        {
            TestData.ResetEngine();
            var runtime = StartTutorial();
            var cancelled = 0;
            runtime.OnCanceled += r => cancelled++;
            // This first step moves the runtime into Second before the trigger is set.
            EngineLoop.Step(0.1f);

            runtime.Controller.SetTrigger("quit");
            EngineLoop.Step(0.1f);

            Assert.IsType<CancelState>(runtime.State);
            Assert.Equal(1, cancelled);
            // The trigger is read as false after the transition, so it is used up and cannot
            // cancel a second time.
            Assert.False(runtime.Controller.GetBool("quit"));
        }

        [Fact]
        public void RecordResumesAtTheLastSavedStep()
        {
            TestData.ResetEngine();
            var runtime = StartTutorial();
            var record = new TutorialRecord(runtime.TutorialSettings) { Runtime = runtime };
            // Every entered state is passed to the record, Cancel included.
            runtime.OnStateEnter += (r, state, last) => record.SetState(state);

            EngineLoop.Step(0.1f);
            // Cancel is entered after Second. Yet the record must still name Second, the only
            // state whose asset sets saved to true.
            runtime.CancelTutorial();
            Assert.IsType<CancelState>(runtime.State);

            var resumed = new TutorialRuntime(runtime.TutorialSettings);
            // The new runtime starts at the recorded state rather than at the default Start.
            resumed.Start(resumed.StateMachine.FindState(record.CurrentStateUniqueHash));
            Assert.Equal("Second", resumed.State.UniqueName);
        }
    }
}
