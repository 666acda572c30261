/*
 * Field-only record of one object used in a level: id, type, count and timings.
 */
namespace SelriNex.Unity.Helpers.EventParams
{
    public class LevelCompleteObjectUsed
    {
        public string objectId;
        public string objectType;
        public int objectCount;
        public int[] objectTimings;
    }
}
