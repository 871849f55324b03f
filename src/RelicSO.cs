/*
 * Relic definition asset holding a sprite, a rarity, trigger events and one effect template,
 * exposed to item code through explicit IItemData members. CreateEffectInstance hands out what the
 * template's Clone returns. GetFormattedDescription fills the localized text with values from an
 * effect instance.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "RelicSO", menuName = "Scriptable Objects/Item/Relic/RelicSO")]
public class RelicSO : IdentifiedObject, IItemData
{
    [Header("--Spawn Data--")]
    [SerializeField] Sprite spawnSprite;
    [SerializeField] eObjectRarity rarity;

    [SerializeField] RelicEffectTrigger[] triggerEvents;
    /// <summary>
    /// SerializeReference lets this field hold an instance of any RelicEffect subclass.
    /// </summary>
    [SerializeReference] RelicEffect effect;


    public RelicEffectTrigger[] TriggerEvents => triggerEvents;
    public RelicEffect Effect => effect;
    public eObjectRarity Rarity => rarity;
    public Sprite SpawnSprite => spawnSprite;
    int IItemData.Id => ID;          
    string IItemData.Name => DisplayName;
    string IItemData.Description => Description;
    eObjectRarity IItemData.Rarity => rarity;
    Sprite IItemData.Icon => spawnSprite;

    public BaseRelicEffect CreateEffectInstance()
    {
        return effect.Clone();
    }

    public string GetFormattedDescription(BaseRelicEffect effectInstance)
    {
        // The localization key is built from the ID, so ID 12 reads "RelicDesc/Relic_Desc_12".
        string baseDesc = LocalizationManager.GetTranslation($"RelicDesc/Relic_Desc_{ID}");

        if (effectInstance is IRelicValueProvider valueProvider)
        {
            object[] values = valueProvider.GetDynamicValues();

            if (values == null) values = new object[] { };

            // A placeholder beyond the supplied values, such as "{1}" with one value, throws
            // FormatException. The error is then logged with the ID, format and value count, and
            // the unformatted text is returned.
            try
            {
                return string.Format(baseDesc, values);
            }
            catch (System.FormatException e)
            {
                Debug.LogError($"[Relic Format Error] RelicID: {ID}, Format: \"{baseDesc}\", Values Count: {values.Length}. Full Error: {e.Message}");
                return baseDesc; 
            }
        }
        else
        {
            return baseDesc;
        }
    }
}
