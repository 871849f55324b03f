/// <summary>
/// Declares a StatusBase subtype that adds no members of its own.
/// </summary>
public class DebuffSuppression : StatusBase
{
}
