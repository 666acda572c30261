namespace elbeRo.AssetVerifier.Attributes
{
  using System;
  using UnityEngine;


  /// <summary>
  /// Marker attribute to specify that an asset should be used as custom verifier.
	/// </summary>
  [System.AttributeUsage(AttributeTargets.Class)]
  public class CustomAssetVerifierAttribute : System.Attribute
  {
  }
}
