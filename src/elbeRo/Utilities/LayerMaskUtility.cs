/*
 * Builds Unity layer bitmasks, where bit n stands for layer n, and tests a mask for a layer. Both
 * OnlyIncluding overloads and EverythingBut go through the private CreateMask pair, which ORs in
 * one shifted bit per entry. Example: layers 0 and 2 give binary 101, which is 5.
 */
using UnityEngine;

namespace elbeRo.Utilities
{
    public static class LayerMaskUtility
    {
        public static int OnlyIncluding(params int[] layers)
        {
            return CreateMask(layers);
        }

        public static int OnlyIncluding(params string[] layers)
        {
            return CreateMask(layers);
        }

        public static int EverythingBut(params int[] layers)
        {
            // The bitwise complement keeps every bit except the given ones. Example: layers 0 and
            // 2 give ~5, which is -6.
            return ~CreateMask(layers);
        }

        public static bool ContainsLayer(LayerMask layerMask, int layer)
        {
            return (layerMask.value & (1 << layer)) != 0;
        }

        private static int CreateMask(params int[] layers)
        {
            // An empty array leaves the mask at 0, and a repeated layer sets the same bit again.
            var mask = 0;

            for (int i = 0, iMax = layers.Length; i < iMax; i++)
            {
                mask |= 1 << layers[i];
            }

            return mask;
        }

        private static int CreateMask(params string[] layers)
        {
            var mask = 0;

            for (int i = 0, iMax = layers.Length; i < iMax; i++)
            {
                // Each name is resolved through Unity's layer table when the call is made.
                mask |= 1 << LayerMask.NameToLayer(layers[i]);
            }

            return mask;
        }
    }
}
