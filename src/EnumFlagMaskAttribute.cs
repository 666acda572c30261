using UnityEngine;

/// <summary>
/// Shows an enum field as a mask of flags in the inspector.
/// </summary>
public class EnumFlagMaskAttribute : PropertyAttribute
{
}
