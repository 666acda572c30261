/*
 * Show condition that passes when the custom level's all-tricksets-finished flag equals the
 * configured bool parameter, so it can test for either finished or unfinished.
 */
using UnityEngine;
using CYVATRA.Show.Conditions;
using CYVATRA.LevelEditor.Level;
using elbeRo.StateMachine.Parameters;

namespace CYVATRA.LevelEditor.Conditions
{
    [AddComponentMenu("CYVATRA/LevelEditor/All Tricksets Played")]
    public class AllTricksetsPlayed : AbstractShowCondition
    {
        [SerializeField]
        BoolParameter equals;

        public override bool Validate()
        {
            // Runtime.LevelController must be a CustomLevelController; with any other controller
            // the as-cast gives null and the property access throws.
            return (Runtime.LevelController as CustomLevelController).AllTricksetsFinished == equals.Value;
        }
    }
}
