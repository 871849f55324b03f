/*
 * Empty projectile asset type, creatable from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ProjectileSO_", menuName = "Scriptable Objects/ProjectileSO")]
public class BaseProjectileSO : ScriptableObject
{
}
