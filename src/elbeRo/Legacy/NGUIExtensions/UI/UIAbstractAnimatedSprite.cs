using UnityEngine;

namespace elbeRo.Legacy.NGUIExtensions.UI
{
	/// <summary>
	/// A sprite that steps through NumTotalFrames frames at framesPerSecond while playing. Subclasses
	/// say how many frames there are and show the current one in UpdateSprite. At the last frame
	/// the wrap mode decides: Loop starts over, PingPong turns back, ClampForever holds the last
	/// frame and stops, Once (and Default) stops and goes back to frame 0.
	/// </summary>
	public abstract class UIAbstractAnimatedSprite : UISprite
	{
		#region FIELDS & PROPS
		[SerializeField]
		public int framesPerSecond = 30;
		[SerializeField]
		public WrapMode wrapeMode = WrapMode.Loop;
		[SerializeField]
		public bool playOnEnable = true;

		protected int currentFrame;
		protected bool play;

		private float frameTime;
		private int direction = 1;

		public abstract int NumTotalFrames { get; }
		#endregion

		#region UNITY METHODS
		protected override void OnEnable()
		{
			base.OnEnable();
			if (playOnEnable)
				Play();
		}

		protected virtual void Update()
		{
			if (!play || framesPerSecond <= 0 || NumTotalFrames <= 0)
				return;

			frameTime += Time.deltaTime;
			float step = 1f / framesPerSecond;
			while (play && frameTime >= step)
			{
				frameTime -= step;
				NextFrame();
			}
		}
		#endregion

		#region ANIMATION CONTROL
		/// <summary>
		/// Starts from frame 0.
		/// </summary>
		public void Play()
		{
			currentFrame = 0;
			frameTime = 0f;
			direction = 1;
			play = true;
			UpdateSprite();
		}

		public void Stop()
		{
			play = false;
		}

		protected abstract void UpdateSprite();

		private void NextFrame()
		{
			int last = NumTotalFrames - 1;
			currentFrame += direction;
			if (currentFrame > last || currentFrame < 0)
			{
				switch (wrapeMode)
				{
					case WrapMode.Loop:
						currentFrame = 0;
						break;
					case WrapMode.PingPong:
						direction = -direction;
						currentFrame = Mathf.Clamp(currentFrame + 2 * direction, 0, last);
						break;
					case WrapMode.ClampForever:
						currentFrame = last;
						play = false;
						break;
					default:
						currentFrame = 0;
						play = false;
						break;
				}
			}
			UpdateSprite();
		}
		#endregion
	}
}
