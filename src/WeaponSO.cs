/*
 * Asset holding a weapon's behaviour and data objects, serialized by reference so subclass
 * instances are kept, plus its aim sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WeaponSO", menuName = "Scriptable Objects/WeaponSO")]
public class WeaponSO : IdentifiedObject
{
    [Header("Prefabs")]
    [SerializeReference]
    public BaseWeaponBehavior weaponBehavior;
    
    [SerializeReference] 
    private BaseWeaponData weaponData;

    [SerializeField]
    private Sprite aimSprite;

    //----------------------------------

    public BaseWeaponData WeaponData => weaponData;
    public Sprite AimSprite => aimSprite;
}
