using System;

/// <summary>
/// Shows a C# property in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : Attribute
{
}
