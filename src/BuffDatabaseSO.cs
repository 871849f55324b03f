/*
 * Inspector-filled asset mapping entity patterns, buff types and debuff types to their icons.
 * Lookups never throw on a missing key: they log a warning and hand back a fresh BuffIcon whose
 * sprite is null, so callers must cope with that.
 */
using AYellowpaper.SerializedCollections;
using UnityEngine;

[CreateAssetMenu(fileName = "BuffDatabaseSO", menuName = "Scriptable Objects/BuffDatabaseSO")]
public class BuffDatabaseSO : ScriptableObject
{
    [SerializeField] SerializedDictionary<eEntityPattern, BuffIcon> patternIcons = new SerializedDictionary<eEntityPattern, BuffIcon>();
    [SerializeField] SerializedDictionary<eBuffType, BuffIcon> buffSprite = new SerializedDictionary<eBuffType, BuffIcon>();
    [SerializeField] SerializedDictionary<eDebuffType, BuffIcon> debuffSprite = new SerializedDictionary<eDebuffType, BuffIcon>();

    public BuffIcon GetPatternIcon(eEntityPattern iconKind)
    {
        if(patternIcons.TryGetValue(iconKind, out var sprite))
        {
            return sprite;
        }
        else
        {
            Debug.LogWarning($"Pattern icon not found for kind: {iconKind}");
            // A new instance each miss, so the fallback object is never shared between callers.
            return new BuffIcon();
        }
    }

    /// <summary>
    /// The icon of an eEntityPattern, eBuffType or eDebuffType value; like GetPatternIcon, a missing
    /// kind logs a warning and returns an icon whose sprite is null.
    /// </summary>
    public BuffIcon GetIcon<T>(T kind)
    {
        // Pattern kinds reuse GetPatternIcon; any other type, or a buff or debuff missing from its
        // dictionary, falls through to the warning below.
        if (kind is eEntityPattern pattern) return GetPatternIcon(pattern);
        if (kind is eBuffType buff && buffSprite.TryGetValue(buff, out var buffIcon)) return buffIcon;
        if (kind is eDebuffType debuff && debuffSprite.TryGetValue(debuff, out var debuffIcon)) return debuffIcon;

        Debug.LogWarning($"Icon not found for kind: {kind}");
        return new BuffIcon();
    }
}
