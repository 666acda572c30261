using System;

/// <summary>
/// The editor's placement areas as bits: a trick may be dropped where every area it overlaps is
/// among its allowed ones (for example Water|Ground allows Water, but not Water|Air).
/// </summary>
[Flags]
public enum LevelEditorAreaFlag
{
    None = 0,
    Water = 1 << 0,
    Ground = 1 << 1,
    Air = 1 << 2
}
