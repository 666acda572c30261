namespace Prime31.ZestKit
{
	/// <summary>
	/// Completion is signalled only through tick's return value, because the interface has no
	/// completion event. The owner of the active list removes finished tweens, and recycling is a
	/// separate call.
	/// </summary>
	public interface ITweenable
	{
		/// <summary>
		/// ticks the tween. If returns true it is complete and should be removed from the active tweens list.
		/// </summary>
		/// <returns><c>true</c>, if the tween is complete, <c>false</c> otherwise.</returns>
		bool tick();

		/// <summary>
		/// recycles itself
		/// </summary>
		void recycleSelf();


		/// <summary>
		/// Determines whether this instance is running.
		/// </summary>
		/// <returns><c>true</c> if this instance is running; otherwise, <c>false</c>.</returns>
		bool isRunning();


		/// <summary>
		/// Starts the tween running. Can be called to restart the animation from the beginning
		/// </summary>
		void start();
		

		/// <summary>
		/// Pauses the tween
		/// </summary>
		void pause();
		

		/// <summary>
		/// Resumes the tween
		/// </summary>
		void resume();
		

		/// <summary>
		/// Stops the tween.
		/// </summary>
		/// <param name="bringToCompletion">If set to <c>true</c> it sets the tweened value to its final value</param>
		void stop( bool bringToCompletion = false );
	}
}
