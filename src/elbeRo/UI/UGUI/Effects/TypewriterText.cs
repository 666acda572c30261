/*
 * Reveals a UI mesh one four-vertex quad at a time by setting the alpha of quads not yet reached
 * to zero. Play resets progress to zero. While playing, Update adds frame time and marks the
 * vertices dirty, so ModifyMesh recomputes how many quads show. Once all are shown, or on Stop,
 * progress drops to -1, which shows everything.
 */
namespace elbeRo.UI.UGUI.Effects {
	using UnityEngine;
	using UnityEngine.UI;

	[AddComponentMenu("elbeRo/UI/UGUI/Effects/Typewriter Effect")]
	public class TypewriterText : BaseMeshEffect {

		[SerializeField]
		float secondsPerLetter = 0.005f;

		bool playOnAwake;
		float currentProgress = -1.0f;
		bool isPlaying;

		UnityEngine.UI.Graphic cachedGraphic;

		public bool IsPlaying {
			get {
				return isPlaying;
			}
		}

		private UnityEngine.UI.Graphic Graphic {
			get {
				if(!cachedGraphic) {
					cachedGraphic = GetComponent<UnityEngine.UI.Graphic>();
				}

				return cachedGraphic;
			}
		}

		public float Speed {
			get {
				return secondsPerLetter;
			}
			set {
				secondsPerLetter = value;
			}
		}

		protected override void Awake() {
			base.Awake();
			if(playOnAwake) {
				Play();
			}
		}

		public void Play() {
			isPlaying = true;
			currentProgress = 0.0f;
		}

		public void SetProgress(float progress) {
			currentProgress = progress;
		}

		public void Stop() {
			StopInternal();
			Graphic.SetVerticesDirty();
		}

		void Update() {
			if(IsPlaying) {
				currentProgress += Time.deltaTime;
				Graphic.SetVerticesDirty();
			}
		}

		public override void ModifyMesh(VertexHelper vh) {
			if(!IsActive()) {
				return;
			}

			int currentVertCount = vh.currentVertCount / 4;

			int letterToDisplay;
			if(currentProgress >= 0.0f) {
				// For example, progress of 0.012 s at 0.005 s per letter floors 2.4 to 2 visible
				// quads, capped at the quad count.
				letterToDisplay = Mathf.Min(Mathf.FloorToInt(currentProgress / secondsPerLetter), currentVertCount);
			} else {
				//display all letters, there is no progress
				letterToDisplay = currentVertCount;
			}


			for(int i = 0; i < vh.currentVertCount; i += 4) {
				int currentChar = i / 4;
				float alpha = currentChar < letterToDisplay ? 1.0f : 0.0f;
				for(int j = 0; j < 4; j++) {
					var vertex = new UIVertex();
					var currentIndex = i + j;
					vh.PopulateUIVertex(ref vertex, currentIndex);
					SetAlpha(ref vertex, alpha);
					vh.SetUIVertex(vertex, currentIndex);
				}
			}

			// Resetting here makes later rebuilds show all quads, and Update stops dirtying the
			// mesh.
			if(letterToDisplay >= currentVertCount) {
				StopInternal();
			}
		}

		private void StopInternal() {
			isPlaying = false;
			currentProgress = -1.0f;
		}

		private void SetAlpha(ref UIVertex vertex, float alpha) {
			// Sets the alpha outright to 0 or 255, so revealed quads are drawn fully opaque
			// whatever their alpha was.
			vertex.color = new Color32(vertex.color.r, vertex.color.g, vertex.color.b, (byte)(alpha * 255));
		}
	}
}
