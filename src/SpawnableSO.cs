/*
 * Asset for a spawnable item: prefab, outline material, sprite, rarity, base cooldown and spawn
 * scale range, plus virtual description and level methods that subclasses override; the base
 * versions ignore the level.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "SpawnableSO", menuName = "Scriptable Objects/SpawnableSO")]
public class SpawnableSO : IdentifiedObject
{
    [SerializeField]
    SpawnableItem spawnableObject;
	
    [SerializeField]
    Material outlineMat;

    [SerializeField]
    Sprite spawnSprite;

    [SerializeField]
    eObjectRarity rarity;

    [SerializeField]
    int coolDown;
	
    [Header("-- Spawn Data --")]
    [SerializeField]
    float minScale =0.1f;
    [SerializeField]
    float maxScale = 1f;

    public Sprite SpawnSprite => spawnSprite;
    public Material OutlineMat => outlineMat;
    /// <summary>
    /// Draws a new value on every read, between minScale and maxScale.
    /// </summary>
    public float GetRandomScale => Random.Range(minScale, maxScale);
    public eObjectRarity Rarity => rarity;
    public int Cooldown => coolDown;


    public virtual string EffectDesc(int level = 0) => Description;
    public virtual string GetStaticEffectDesc(int level = 0) => Description;
    public virtual string GetDynamicEffectDesc(DeckData deckData)
    {
        // Null deck data falls back to Description.
        if (deckData == null) return Description;
        return EffectDesc(deckData.UpgradeLevel);
    }
    public virtual int GetCooldown(int level = 0) => coolDown;
    public virtual string UpgradeDesc(int curLevel = 0) => "";
    public virtual int MaxLevel() => 0;

    /// <summary>
    /// Curses never upgrade; other rarities upgrade while below MaxLevel, which is 0 here, so only
    /// overriding subclasses can allow it.
    /// </summary>
    public bool CanUpgrade(int currentLevel) => (Rarity != eObjectRarity.Curses && currentLevel < MaxLevel());
    public bool IsUpgraded(int currentLevel) => currentLevel == 1;

    public SpawnableItem GetObject
    {
        get
        {
            // Callers must handle the null returned when no prefab is set.
            if (spawnableObject == null)
            {
                Debug.LogError("Spawnable Object is not assigned in SpawnableSO.");
                return null;
            }

            return spawnableObject;
        }
    }
}
