using System.Collections.Generic;
using elbeRo.Singleton;
using UnityEngine;

/// <summary>
/// Device quality detector: picks the quality level for the device (through qualityMapping, device
/// name to quality name) once and keeps it in the player prefs; later runs use the stored level.
/// Subclasses adjust shaders and textures to the level in UpdateShaderQuality/UpdateTextureQuality.
/// </summary>
public class QualityDetection : MonoBehaviourSingleton<QualityDetection>
{
	private const string QualityPref = "QualityLevel";

	/// <summary>
	/// The device this runs on and the quality levels it offers (quality name to level).
	/// </summary>
	protected static class Platform
	{
		public static string device { get { return SystemInfo.deviceModel; } }

		public static Dictionary<string, int> availableQualities
		{
			get
			{
				Dictionary<string, int> qualities = new Dictionary<string, int>();
				string[] names = QualitySettings.names;
				for (int i = 0; i < names.Length; i++) {
					qualities [names [i]] = i;
				}
				return qualities;
			}
		}
	}

	/// <summary>Device name to quality name.</summary>
	protected Dictionary<string, string> qualityMapping = new Dictionary<string, string> ();

	protected override void OnAwake ()
	{
		base.OnAwake ();
		if (PlayerPrefs.HasKey (QualityPref)) {
			SetQuality (PlayerPrefs.GetInt (QualityPref));
		} else {
			Detect ();
		}
	}

	/// <summary>
	/// Sets the level mapped to this device, or keeps the current level when the device has no mapping.
	/// </summary>
	public void Detect ()
	{
		int quality = QualitySettings.GetQualityLevel ();
		string name;
		if (qualityMapping.TryGetValue (Platform.device, out name) && Platform.availableQualities.ContainsKey (name)) {
			quality = Platform.availableQualities [name];
		}
		SetQuality (quality);
	}

	public void SetQuality (int quality)
	{
		QualitySettings.SetQualityLevel (quality);
		PlayerPrefs.SetInt (QualityPref, QualitySettings.GetQualityLevel ());
		PlayerPrefs.Save ();
		UpdateShaderQuality ();
		UpdateTextureQuality ();
	}

	/// <summary>No LOD limit; subclasses lower it for their levels.</summary>
	public virtual void UpdateShaderQuality ()
	{
		Shader.globalMaximumLOD = int.MaxValue;
	}

	public virtual void UpdateTextureQuality ()
	{
	}
}
