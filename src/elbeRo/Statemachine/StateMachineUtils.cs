/*
 * Static helpers that test whether two ints, floats or strings satisfy a Comparer, with the first
 * argument on the left side, so Less means a < b. Each method is a plain switch over the six
 * Comparer values, and any other value yields false.
 */
namespace elbeRo.StateMachine
{
    public static class StateMachineUtils
    {
        public static bool CompareInt(int a, int b, Comparer comparer)
        {
            switch (comparer)
            {
                case Comparer.NotEqual:
                    return a != b;

                case Comparer.Equal:
                    return a == b;

                case Comparer.Less:
                    return a < b;

                case Comparer.LessOrEqual:
                    return a <= b;

                case Comparer.Greater:
                    return a > b;

                case Comparer.GreaterOrEqual:
                    return a >= b;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Floats are compared exactly, with no tolerance, so 0.1f + 0.2f tested Equal against 0.3f
        /// can be false. If either value is NaN, every case returns false except NotEqual, which
        /// returns true.
        /// </summary>
        public static bool CompareFloat(float a, float b, Comparer comparer)
        {
            switch (comparer)
            {
                case Comparer.NotEqual:
                    return a != b;

                case Comparer.Equal:
                    return a == b;

                case Comparer.Less:
                    return a < b;

                case Comparer.LessOrEqual:
                    return a <= b;

                case Comparer.Greater:
                    return a > b;

                case Comparer.GreaterOrEqual:
                    return a >= b;

                default:
                    return false;
            }
        }

        public static bool CompareString(string a, string b, Comparer comparer)
        {
            switch (comparer)
            {
                case Comparer.NotEqual:
                    return a != b;

                case Comparer.Equal:
                    return a == b;

                // Equal and NotEqual use the string operators, which compare ordinally and accept
                // null. The ordering cases call a.CompareTo, which uses culture-sensitive rules
                // and needs a non-null a. A null b sorts before any string.
                case Comparer.Less:
                    return a.CompareTo(b) < 0;

                case Comparer.LessOrEqual:
                    return a.CompareTo(b) <= 0;

                case Comparer.Greater:
                    return a.CompareTo(b) > 0;

                case Comparer.GreaterOrEqual:
                    return a.CompareTo(b) >= 0;

                default:
                    return false;
            }
        }
    }
}
