/*
 * Singleton factory for the buff and intent icons shown on entities. Each Show method spawns a
 * pooled UIEntityBuffItem under the given parent, sets its title, description and icon, and
 * returns it. The manager keeps no reference, so the caller owns the item. Text comes from I2
 * Localization keys under PatternNameDesc/ and PatternInfoDesc/, filled with the point value.
 * Icons come from GameDataManager.GetBuffIcon.
 */
using I2.Loc;
using UnityEngine;
using Lean.Pool;

public class EnemyActionManager : Singleton<EnemyActionManager>
{
    [SerializeField] private UIEntityBuffItem _buffItemPrefab;
    
    public UIEntityBuffItem ShowAttackItem(Transform parent, int point)
    {
        UIEntityBuffItem item = LeanPool.Spawn(_buffItemPrefab, parent);
        
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Attack");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Attack");
        
        // string.Format puts point into the translation's {0}. A translation without placeholders
        // is unchanged, and one that uses a higher index throws FormatException.
        string computeDesc = string.Format(desc, point);
        DescInfo descInfo = new DescInfo
        {
            Title = title,
            Description = computeDesc,
            Type = eEntityPattern.Attack
        };
        
        item.SetDescInfo(descInfo);
        // The icon is chosen by the Attack pattern value. Shield works the same way below.
        item.ShowBuffItem(point, GameDataManager.instance.GetBuffIcon(eEntityPattern.Attack));

        return item;
    }
    
    public UIEntityBuffItem ShowShieldItem(Transform parent, int point)
    {
        UIEntityBuffItem item = LeanPool.Spawn(_buffItemPrefab, parent);
        
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Defense");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Shield");
        string computeDesc = string.Format(desc , point);
        DescInfo descInfo = new DescInfo
        {
            Title = title,
            Description = computeDesc,
            Type = eEntityPattern.Shield
        };
        
        item.SetDescInfo(descInfo);
        item.ShowBuffItem(point, GameDataManager.instance.GetBuffIcon(eEntityPattern.Shield));

        return item;
    }
    
    /// <summary>
    /// Uses the caller's DescInfo and icon as given, with no localization here. showZero is passed
    /// on to the item's display.
    /// </summary>
    public UIEntityBuffItem ShowAbilityItem(Transform parent, int point, DescInfo buffInfo, BuffIcon icon, bool showZero = false)
    {
        UIEntityBuffItem item = LeanPool.Spawn(_buffItemPrefab, parent);
        
        item.SetDescInfo(buffInfo);
        item.ShowBuffItem(point, icon, showZero);

        return item;
    }

    public UIEntityBuffItem ShowBuffItem(Transform parent, int point, eBuffType type)
    {
        // title is never reassigned, so every item from this method has an empty title.
        string title = "";
        string titleValue = "";
        string desc = "";
        
        switch (type)
        {
            case eBuffType.Power:
                titleValue = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Power");
                desc = LocalizationManager.GetTranslation("PatternInfoDesc/Debuff_Common_Info");
                // Fills {0} with the localized keyword and {1} with point.
                desc = string.Format(desc, titleValue, point);

                string colorString = GameDataManager.instance.DescManager.ImportanceColor(titleValue, "Power");
                // titleValue is used as a regex pattern. Every case-insensitive match of the
                // keyword in the description is replaced with the colored markup from
                // ImportanceColor.
                desc = System.Text.RegularExpressions.Regex.Replace(desc, titleValue, colorString,
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                break;
            // Any type other than Power logs a warning. It still spawns an item with that type's
            // icon, but with empty text.
            default:
                Debug.LogWarning($"{type} : 처리된 type이 아닙니다.");
                break;
        }
        
        UIEntityBuffItem item = LeanPool.Spawn(_buffItemPrefab, parent);
        item.SetDescInfo( title, desc, type);
        item.ShowBuffItem(point, GameDataManager.instance.GetBuffIcon(type));

        return item;
    }


    public UIEntityBuffItem ShowDeBuffItem(Transform parent, int point, eDebuffType type, bool isPattern = true)
    {
        // Keys are built from the enum name: a value named X reads PatternNameDesc/Keyword_X and
        // PatternInfoDesc/EnemyPattern_Debuff_X.
        string title = LocalizationManager.GetTranslation($"PatternNameDesc/Keyword_{type}");
        string desc = LocalizationManager.GetTranslation($"PatternInfoDesc/EnemyPattern_Debuff_{type}");
        string computeDesc = string.Format(desc , point);

        UIEntityBuffItem item = LeanPool.Spawn(_buffItemPrefab, parent);

        if (isPattern)
        {
            item.SetDescInfo( title, computeDesc, type);
        }
        else
        {
            // Outside a pattern, the debuff's name, text and sprite type all come from DescManager
            // instead of the pattern keys.
            Description desc2 = GameDataManager.instance.DescManager.DebuffDescription(type, point);
            item.SetDescInfo(desc2.descName, desc2.descTxt, desc2.spriteType);
        }

        item.ShowBuffItem(point, GameDataManager.instance.GetBuffIcon(type));

        return item;
    }
    
    public UIEntityBuffItem ShowUnknownItem(Transform parent)
    {
        UIEntityBuffItem item = LeanPool.Spawn(_buffItemPrefab, parent);
        
        BuffIcon hidePatternIcon = GameDataManager.instance.GetBuffIcon(eEntityPattern.HidePattern);
        // Point 0 with the text hidden leaves only the hidden-pattern icon visible.
        item.ShowBuffItem(0, hidePatternIcon);
        item.SetTextVisibility(false);
        
        return item;
    }
}
