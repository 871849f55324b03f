/*
 * Base asset for identified data: an icon, an id that stays -1 unless set in the inspector, code
 * and display names, and an overridable description. Clone returns a new runtime copy made by
 * Instantiate.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IdentifiedObject", menuName = "Scriptable Objects/IdentifiedObject")]
public class IdentifiedObject : ScriptableObject, System.ICloneable
{
    [SerializeField] Sprite icon;

    [SerializeField] int id = -1;
    [SerializeField] string codeName;
    [SerializeField] string displayName;
    [SerializeField] string description;

    public Sprite Icon => icon;
    public int ID => id;
    public string CodeName => codeName;
    public string DisplayName => displayName;
    public virtual string Description => description;

    public virtual object Clone()
    {
        return Instantiate(this);
    }
}
