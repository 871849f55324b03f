/*
 * Empty ScriptableObject base, with an asset menu entry, that projectile effect data extends.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "EffectDataBase", menuName = "Scriptable Objects/EffectDataBase")]

public class EffectDataBase : ScriptableObject
{
}
