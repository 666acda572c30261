/*
 * Reads and writes a struct-typed tweened value and exposes the target object.
 */
namespace Prime31.ZestKit
{
	public interface ITweenTarget<T> where T : struct
	{
		void setTweenedValue( T value );
		T getTweenedValue();
		object getTargetObject();
	}
}
