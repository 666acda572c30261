/*
 * Five spline kinds, from StraightLine at zero through Bezier at four.
 */
namespace Prime31.ZestKit
{
	public enum SplineType
	{
		StraightLine,
		QuadraticBezier,
		CubicBezier,
		CatmullRom,
		Bezier
	}
}
