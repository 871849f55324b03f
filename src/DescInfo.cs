using System;

/// <summary>
/// Tooltip text of an enemy pattern or ability icon. Type is the enum whose value names the icon
/// (eAbilityType, eBuffType or eEntityPattern), as Description.spriteType.
/// </summary>
public class DescInfo
{
    public string Title;
    public string Description;
    public Enum Type;
}
