/// <summary>
/// Misery random event; UISchoolShopPanel imports its static members.
/// </summary>
public class RandomEvent_Misery
{
}
