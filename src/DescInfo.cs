using System;

/// <summary>
/// Tooltip text of an enemy pattern or ability icon, held by value (abilities fill theirs before they
/// create it). Type is the enum whose value names the icon
/// (eAbilityType, eBuffType or eEntityPattern), as Description.spriteType.
/// </summary>
public struct DescInfo
{
    public string Title;
    public string Description;
    public Enum Type;
}
