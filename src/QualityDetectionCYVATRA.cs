/*
 * Extends the base quality detection with a stored Quality config value: on awake it records the
 * current Unity quality level, and a later Quality change event applies the stored level through
 * SetQuality. A player-prefs reset cheat reruns detection and writes the mapped level back. Levels
 * 0 and 1 also choose a shader LOD cap and a texture mip bias.
 */
using CYVATRA.Events;
using CYVATRA.Game.Dolphin;
using elbeRo.EventSystems;
using UnityEngine;

[AddComponentMenu("CYVATRA/General/QualityDetectionCYVATRA")]
public class QualityDetectionCYVATRA : QualityDetection
{
	protected override void OnAwake ()
	{
		base.OnAwake ();
		ConfigGlobals.SetInt (ControlGlobals.Quality, QualitySettings.GetQualityLevel ());
		Singleton<EventSystem>.Instance.AddListener<CheatEvent> (HandleCheatEvent);
		UpdateShaderQuality ();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		Singleton<EventSystem>.Instance.RemoveListener<CheatEvent> (HandleCheatEvent);
	}

	void HandleCheatEvent (CheatEvent ev)
	{
		if (ev.Type == CheatType.ResetPlayerPrefs) {
			// If the device has no mapping entry, detection still runs but the config value keeps
			// its old level.
			Detect ();
			//we need to set the Quality config global to the new quality or it doesnt seems to like it
			if (qualityMapping.ContainsKey (Platform.device)) {
				string result = qualityMapping [Platform.device];
				int quality = Platform.availableQualities [result];
				ConfigGlobals.SetInt (ControlGlobals.Quality, quality);
			}
		}
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
		Singleton<EventSystem>.Instance.AddListener<GlobalsChangedEvent> (HandleGlobalsChangedEvent);
	}

	void OnDisable ()
	{
		Singleton<EventSystem>.Instance.RemoveListener<GlobalsChangedEvent> (HandleGlobalsChangedEvent);
	}

	void HandleGlobalsChangedEvent (GlobalsChangedEvent e)
	{
		if (e.Type == ControlGlobals.Reset) {
		}

		if (e.Type == ControlGlobals.Quality) {
			int quality = ConfigGlobals.GetInt (ControlGlobals.Quality);
			SetQuality (quality);
		}

	}

	public override void UpdateShaderQuality ()
	{
		base.UpdateShaderQuality ();
		// Only levels 0 and 1 are handled; any other level leaves Shader.globalMaximumLOD as it
		// was.
		switch (QualitySettings.GetQualityLevel ()) {
		case 0:
			//MEDIUM
			Shader.globalMaximumLOD = 100;
			break;
		case 1:
			//HIGH
			Shader.globalMaximumLOD = int.MaxValue;
			break;
		}
	}

	public override void UpdateTextureQuality ()
	{
		base.UpdateTextureQuality ();
		//medium quality we need to reduce point and push the MIP level (the reverse happens in high quality)
		switch (QualitySettings.GetQualityLevel ()) {
		case 0:
			//MEDIUM
			SetMipMapBias (0);
			break;
		case 1:
			//HIGH
			SetMipMapBias (-1.68f);
			break;
		}
	}

	/// <summary>
	/// Applies the bias to every Texture Unity has loaded at call time, counting down from the last
	/// index; textures loaded afterwards are not changed by this call.
	/// </summary>
	void SetMipMapBias (float bias)
	{
		Texture[] allTextures = Resources.FindObjectsOfTypeAll<Texture> ();
		int i = allTextures.Length;
		while (i-- > 0) {
			allTextures [i].mipMapBias = bias;
		}
	}
}
