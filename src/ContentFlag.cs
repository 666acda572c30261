using System;

/// <summary>
/// The platforms a piece of content (a level, a costume) is shown on; all bits set means
/// everywhere.
/// </summary>
[Flags]
public enum ContentFlag
{
	iOS = 0x1,
	Android = 0x2
}
