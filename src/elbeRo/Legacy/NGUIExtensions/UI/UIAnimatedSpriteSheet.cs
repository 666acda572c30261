/*
 * NGUI sprite that plays an animation from a grid of frames packed into one atlas sprite. Awake
 * records the sprite's atlas rectangle and the size of one cell. UpdateSprite turns the current
 * frame index into a cell position, and UpdateUVs narrows the base sprite's private outer UV to
 * that cell, reached by reflection, and resizes the widget to match. OnDisable puts the full
 * rectangle back.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace elbeRo.Legacy.NGUIExtensions.UI
{
	[ExecuteInEditMode]
	[AddComponentMenu("elbeRo/UI/UIAnimatedSpriteSheet")]
	public sealed class UIAnimatedSpriteSheet : UIAbstractAnimatedSprite
	{
		#region FIELDS & PROPS
		[SerializeField]
		public int sheetWidth = 1;
		[SerializeField]
		public int sheetHeight = 1;

		/// <summary>
		/// E.g. a sheet 4 wide and 2 high gives 8 frames, numbered row by row.
		/// </summary>
		public override int NumTotalFrames
		{
			get { return sheetHeight * sheetWidth; }
		}

		private Rect OuterUV
		{
			get
			{
				if (mOuterUVField == null)
				{
					// The FieldInfo for UIBasicSprite's private mOuterUV is looked up once and
					// cached in mOuterUVField.
					mOuterUVField = typeof(UIBasicSprite).GetField("mOuterUV", BindingFlags.NonPublic | BindingFlags.Instance);
				}
				return (Rect)mOuterUVField.GetValue(this);
			}
			set
			{
				if (mOuterUVField == null)
				{
					mOuterUVField = typeof(UIBasicSprite).GetField("mOuterUV", BindingFlags.NonPublic | BindingFlags.Instance);
				}
				mOuterUVField.SetValue(this, value);
			}
		}

		private Vector2 frame;
		private Rect originalUV;
		private Vector2 frameSize;

		private FieldInfo mOuterUVField;
		#endregion

		#region UNITY METHODS
		protected override void Awake()
		{
			UISpriteData sprite = atlas != null ? atlas.GetSprite(spriteName) : null;
			if (sprite != null)
			{
				originalUV = new Rect(sprite.x, sprite.y, sprite.width, sprite.height);
			}
			frame = Vector2.zero;
			frameSize = new Vector2(1.0f / sheetWidth, 1.0f / sheetHeight);
			
			base.Awake();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateSprite();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			OuterUV = NGUIMath.ConvertToTexCoords(originalUV, atlas.texture.width, atlas.texture.height);
			MarkAsChanged();
		}
		#endregion

		private void UpdateUVs()
		{
			if (atlas && atlas.texture)
			{
				Vector2 pos = frame;
				pos.x = originalUV.x + pos.x * originalUV.width;
				pos.y = originalUV.y + pos.y * originalUV.height;

				// With originalUV at (0,0,256,128) on a 4 by 2 sheet, frame 5 gives frame
				// (0.25,0.5), so the cell sits at (64,64) with size 64 by 64.
				Rect rect = new Rect(pos.x, pos.y, (frameSize.x * originalUV.width), (frameSize.y * originalUV.height));
				OuterUV = NGUIMath.ConvertToTexCoords(rect, atlas.texture.width, atlas.texture.height);
				width = (int)rect.width;
				height = (int)rect.height;
				MarkAsChanged();
			}
		}

		#region UIBASICSPRITE OVERRIDES
		public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
		{
			Texture tex = mainTexture;
			if (tex == null) return;
			if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
			if (mSprite == null) return;

			var prevCount = verts.size;
			Fill(verts, uvs, cols, OuterUV, OuterUV);

			if (onPostFill != null)
				onPostFill(this, prevCount, verts, uvs, cols);
		}
		#endregion

		#region ANIMATION CONTROL
		public IEnumerator PlayOnce(System.Action onComplete = null)
		{
			var prevMode = wrapeMode;
			wrapeMode = WrapMode.Once;
			Play();

			// The coroutine yields once per frame until the base class clears play, then restores
			// the previous wrap mode.
			while (play)
				yield return null;

			wrapeMode = prevMode;

			if (onComplete != null)
				onComplete();
		}

		public void SetFrame(int frame)
		{
			// Out-of-range frames are clamped, e.g. SetFrame(10) on 8 frames shows frame 7; a
			// sheet with no frames clamps to 0.
			currentFrame = Mathf.Clamp(frame, 0, Mathf.Max(NumTotalFrames - 1, 0));
			UpdateSprite();
		}

		protected override void UpdateSprite()
		{
			int frame = currentFrame;
			int x = frame % sheetWidth;
			int y = (frame - x) / sheetWidth;
			this.frame.x = (float)x / sheetWidth;
			this.frame.y = (float)y / sheetHeight;
			UpdateUVs();
		}
		#endregion
	}
}
