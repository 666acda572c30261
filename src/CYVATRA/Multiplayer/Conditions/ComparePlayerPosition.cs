/*
 * Show condition that holds only while the local player stands on the configured side.
 */
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Show;
using CYVATRA.Show.Conditions;
using UnityEngine;

namespace CYVATRA.Multiplayer.Conditions
{
    public class ComparePlayerPosition : AbstractShowCondition
    {
        [SerializeField]
        private Side side;

        public override bool Validate()
        {
            return MultiplayerUtilities.CurrentPlayerSide == side;
        }
    }
}
