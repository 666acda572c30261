/*
 * Groups a multiplayer trickset with counts of integrated and recorded records for its left and
 * right sides.
 */
using CYVATRA.Multiplayer.Level;

namespace CYVATRA.DebugConsole
{

    struct TricksetRecordingsInfo
    {
        public MultiplayerTrickset trickset;
        public int integratedRecordsLeft;
        public int integratedRecordsRight;
        public int recordedRecordsLeft;
        public int recordedRecordsRight;
    }
}
