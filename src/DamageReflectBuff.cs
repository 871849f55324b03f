/// <summary>
/// Declares an empty class that holds no state and defines no behaviour.
/// </summary>
public class DamageReflectBuff
{
}
