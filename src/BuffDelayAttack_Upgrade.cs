/// <summary>
/// A plain class with no base type and no members.
/// </summary>
public class BuffDelayAttack_Upgrade
{
}
