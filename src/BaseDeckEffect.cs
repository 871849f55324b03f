/*
 * Abstract base for deck effects. It holds the serialized value and effect set and builds
 * localized text from DeckDescKey. Its default coroutines only wait: delay for the player and a
 * fixed half second for enemies.
 */
using Sirenix.Serialization;
using System.Collections;
using UnityEngine;

/// <summary>
/// 스크롤이 덱에 포함됐을 때 효과를 적용시키는 인터페이스
/// </summary>
[System.Serializable]
public abstract class BaseDeckEffect : IScrollEffect
{
    [SerializeField] protected int value;
    public int Value => value;
    [SerializeField] protected EffectSet effectSet;
    public EffectSet EffectSet => effectSet; //담겨있는 이펙트 셋
    protected virtual string DeckDescKey { get; set; }
    protected float delay;
    protected GameDataManager _GDM => SingletonPass<GameDataManager>.instance;

    protected virtual string description
    {
        get
        {
            // No key means no text. A key missing from the localization table logs a warning and
            // also returns null.
            if (string.IsNullOrEmpty(DeckDescKey)) return null;
            var value = I2.Loc.LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");
            if (value == null)
            {
                Debug.LogWarning($"{DeckDescKey} key cannot be found in i2Localization.");
                return null;
            }
            // The local named value holds the template, so the field is read through this.value as
            // the {0} argument.
            return string.Format(value, this.value);
        }
    }
    public virtual string Description
    {
        get
       {
            return description;
        }
    }

    public virtual string GetDescription(Player user, ScrollSO scrollSO)
    {
        // Both arguments are ignored, so this returns the same text as Description.
        return description;
    }

    public virtual IEnumerator Execute(Player player, ScrollSO scrollSO)
    {
        yield return new WaitForSeconds(delay);
    }

    public virtual IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
    {
        yield return new WaitForSeconds(0.5f);
    }

    public void OnCollected(Player player, Scroll scroll)
    {
    }

    public void OnRemoved(Player player, ScrollSO scrollSO)  //이펙트 사라짐
    {
    }


}
