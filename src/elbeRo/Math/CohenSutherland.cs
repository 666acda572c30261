using UnityEngine;

namespace elbeRo.Math
{
	/**
	 * Implementation of the Cohen Sutherland algorithm for clipping rectangles to quickly get edge cases. This
	 * is not a perfect rectangle intersection, but generally the line drawing we need to do doesn't require pixel
	 * level intersection, so this does the job quick and in an acceptable manner.
	 */
	public static class CohenSutherland
	{
		/**
		 *  Bits used to hold the OutCode
		 */

		private const byte INSIDE = 0; // 0000
		/// <summary>
		/// Each side is a separate bit, so codes combine with OR; a code of 0 means inside, and a
		/// nonzero AND of two endpoints means both lie on the same outer side.
		/// </summary>
		private const byte LEFT = 1;   // 0001
		private const byte RIGHT = 2;  // 0010
		private const byte BOTTOM = 4; // 0100
		private const byte TOP = 8;    // 1000

		/**
		 * Compute the bit code for a point (x, y) using the clip rectangle
		 * bounded diagonally by (xmin, ymin), and (xmax, ymax)
		 */
		private static byte ComputeOutCode(Rect extents, float x, float y)
		{
			byte code = INSIDE; // initialised as being inside of clip window

			// The checks use else, since a point cannot be both left and right; for example a
			// point below-left gets LEFT|BOTTOM = 5.
			if (x < extents.xMin) // to the left of clip window
				code |= LEFT;
			else if (x > extents.xMax) // to the right of clip window
				code |= RIGHT;
			if (y < extents.yMin) // below the clip window
				code |= BOTTOM;
			else if (y > extents.yMax) // above the clip window
				code |= TOP;

			return code;
		}
	}
}
