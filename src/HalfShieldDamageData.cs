/*
 * Empty ScriptableObject asset type, creatable from the asset menu, with no fields.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "HalfShieldDamageData", menuName = "Scriptable Objects/HalfShieldDamageData")]

public class HalfShieldDamageData : ScriptableObject
{
}
