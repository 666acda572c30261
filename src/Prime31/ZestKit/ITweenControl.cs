using System.Collections;

namespace Prime31.ZestKit
{
	/// <summary>
	/// Extends ITweenable with context, time jumping and a coroutine wait. waitForCompletion
	/// returns IEnumerator so it can be yielded inside a Unity coroutine.
	/// </summary>
	public interface ITweenControl : ITweenable
	{
		/// <summary>
		/// context object passed to the Tween when it was created
		/// </summary>
		/// <value>The context.</value>
		object context { get; }


		/// <summary>
		/// jumps the tween to the given elapsed time
		/// </summary>
		/// <param name="elapsedTime">Elapsed time.</param>
		void jumpToElapsedTime( float elapsedTime );
		

		/// <summary>
		/// coroutine that does frame skipping waiting for completion
		/// </summary>
		IEnumerator waitForCompletion();


		/// <summary>
		/// gets the object that is being tweened
		/// </summary>
		/// <returns>The target object.</returns>
		object getTargetObject();
	}
}
