/*
 * Keeps each entity's status icons in step with its buffs and debuffs. One set of Show, Update and
 * Hide methods takes ICondition objects and keeps one icon per buff or debuff type for each owner.
 * The other set takes StatusBase objects and uses the same per-type maps when
 * CanStackMultipleIcons is set, or otherwise a map keyed by the status object. Icons are spawned
 * with LeanPool from buffItem. Update changes only icons that Show created, and Hide clears
 * entries so a later Show builds a fresh icon.
 */
using Lean.Pool;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerBuffIconManager : Singleton<PlayerBuffIconManager>
{
    /// <summary>
    /// Prefab that LeanPool spawns for every icon.
    /// </summary>
    [SerializeField]
    private UIEntityBuffItem buffItem;
    // entity -> (buff type -> UIEntityBuffItem)
    private readonly Dictionary<Entity, Dictionary<eBuffType, UIEntityBuffItem>> activeBuffIcons
        = new Dictionary<Entity, Dictionary<eBuffType, UIEntityBuffItem>>();

    /// <summary>
    /// Same layout as activeBuffIcons, keyed by debuff type. Both the ICondition methods and the
    /// stacking StatusBase paths use these maps, so an icon shown through one can be updated or
    /// hidden through the other.
    /// </summary>
    private readonly Dictionary<Entity, Dictionary<eDebuffType, UIEntityBuffItem>> activeDebuffIcons
        = new Dictionary<Entity, Dictionary<eDebuffType, UIEntityBuffItem>>();

    // StatusBase -> UIEntityBuffItem for individual icons
    private readonly Dictionary<StatusBase, UIEntityBuffItem> activeIndividualIcons
        = new Dictionary<StatusBase, UIEntityBuffItem>();

    /// <summary>
    /// Does nothing when this owner already has an icon of the type, so repeated calls never spawn
    /// duplicates; value changes go through UpdateBuffIcon. A condition that is neither IBuff nor
    /// IDebuff is ignored.
    /// </summary>
    public void ShowBuffIcon(ICondition condition, Entity owner, Transform iconParent)
    {
        if (condition is IBuff buff)
        {
            // The per-owner map is created on first use, and HideBuffIcon removes it again once it
            // is empty.
            if (!activeBuffIcons.TryGetValue(owner, out var icons))
            {
                icons = new Dictionary<eBuffType, UIEntityBuffItem>();
                activeBuffIcons[owner] = icons;
            }
            if (!icons.ContainsKey(buff.buffType))
            {
                // The icon is spawned under iconParent with the condition's DisplayValue and the
                // sprite GameDataManager holds for the type.
                var newIcon = LeanPool.Spawn(buffItem, iconParent, false);
                newIcon.ShowBuffItem(condition.DisplayValue, SingletonPass<GameDataManager>.instance.GetBuffIcon(buff.buffType));
                icons[buff.buffType] = newIcon;
                // The description comes from the first active Buff status of the same type; with
                // no matching status or no description, the icon keeps none.
                var matchStatus = owner.StatusMgr.ActiveStatus.FirstOrDefault(s => s.StatusType == eStatusType.Buff && s.BuffType == buff.buffType);
                if(matchStatus != null)
                {
                    var desc = SingletonPass<GameDataManager>.instance.DescManager.BuffDescription(matchStatus);
                    if (desc != null)
                    {
                        newIcon.SetDescInfo(desc.descName, desc.descTxt, desc.spriteType);
                    }
                }                
            }
        }
        else if (condition is IDebuff debuff)
        {
            // The debuff branch mirrors the buff branch, using the debuff maps and the debuff
            // type.
            if (!activeDebuffIcons.TryGetValue(owner, out var icons))
            {
                icons = new Dictionary<eDebuffType, UIEntityBuffItem>();
                activeDebuffIcons[owner] = icons;
            }
            if (!icons.ContainsKey(debuff.debuffType))
            {
                var newIcon = LeanPool.Spawn(buffItem, iconParent, false);
                newIcon.ShowBuffItem(condition.DisplayValue, SingletonPass<GameDataManager>.instance.GetBuffIcon(debuff.debuffType));
                icons[debuff.debuffType] = newIcon;
                // The debuff branch looks up the first active DeBuff status of the same type and
                // applies its description directly.
                var matchStatus = owner.StatusMgr.ActiveStatus.FirstOrDefault(s => s.StatusType == eStatusType.DeBuff && s.DebuffType == debuff.debuffType);
                var desc = SingletonPass<GameDataManager>.instance.DescManager.DebuffDescription(matchStatus);
                newIcon.SetDescInfo(desc.descName, desc.descTxt, desc.spriteType);
            }
        }
    }
    /// <summary>
    /// Changes nothing unless the owner has a matching active status and an icon of that type
    /// already exists. It then refreshes the number with UseBuffItem and reapplies the description.
    /// </summary>
    public void UpdateBuffIcon(ICondition condition, Entity owner)
    {
        if (condition is IBuff buff)
        {
            var matchStatus = owner.StatusMgr.ActiveStatus.FirstOrDefault(s => s.StatusType == eStatusType.Buff && s.BuffType == buff.buffType); 
            if (matchStatus != null
                && activeBuffIcons.TryGetValue(owner, out var icons)
                && icons.TryGetValue(buff.buffType, out var icon))
            {
                icon.UseBuffItem(condition.DisplayValue);

                var desc = SingletonPass<GameDataManager>.instance.DescManager.BuffDescription(matchStatus);
                if (desc != null)
                {
                    icon.SetDescInfo(desc.descName, desc.descTxt, desc.spriteType);
                }
            }
        }
        else if (condition is IDebuff debuff)
        {
            // The debuff branch follows the same rules, matching DeBuff statuses by debuff type.
            var matchStatus = owner.StatusMgr.ActiveStatus.FirstOrDefault(s => s.StatusType == eStatusType.DeBuff && s.DebuffType == debuff.debuffType);
            if (matchStatus != null
                && activeDebuffIcons.TryGetValue(owner, out var icons)
                && icons.TryGetValue(debuff.debuffType, out var icon))
            {
                icon.UseBuffItem(condition.DisplayValue);

                var desc = SingletonPass<GameDataManager>.instance.DescManager.DebuffDescription(matchStatus);
                if (desc != null)
                {
                    icon.SetDescInfo(desc.descName, desc.descTxt, desc.spriteType);
                }
            }
        }

    }
    /// <summary>
    /// Hides and forgets the icon for the condition's type. When the owner has no icons left, its
    /// map is dropped, so the next Show starts from a new map. Unknown owners or types are ignored.
    /// </summary>
    public void HideBuffIcon(ICondition condition, Entity owner)
    {
        if (condition is IBuff buff && activeBuffIcons.TryGetValue(owner, out var icons))
        {
            if (icons.TryGetValue(buff.buffType, out var icon))
            {
                icon.HideBuffItem();
                icons.Remove(buff.buffType);
            }
            if (icons.Count == 0)
                activeBuffIcons.Remove(owner);
        }
        else if (condition is IDebuff debuff && activeDebuffIcons.TryGetValue(owner, out var dicons))
        {
            if (dicons.TryGetValue(debuff.debuffType, out var icon))
            {
                icon.HideBuffItem();
                dicons.Remove(debuff.debuffType);
            }
            if (dicons.Count == 0)
                activeDebuffIcons.Remove(owner);
        }
    }

    // New methods for individual icons
    public void ShowBuffIcon(StatusBase buff, Entity owner, Transform iconParent)
    {
        // Stacking statuses share one icon per type, as on the ICondition path. They also hide the
        // number when ShowIconOnly is set, and they take their description straight from the
        // status. A status that is neither Buff nor DeBuff gets no icon on this path.
        if (buff.CanStackMultipleIcons)
        {
            // Original stacking behavior
            if (buff.StatusType == eStatusType.Buff)
            {
                if (!activeBuffIcons.TryGetValue(owner, out var icons))
                {
                    icons = new Dictionary<eBuffType, UIEntityBuffItem>();
                    activeBuffIcons[owner] = icons;
                }
                if (!icons.ContainsKey(buff.BuffType))
                {
                    var newIcon = LeanPool.Spawn(buffItem, iconParent, false);
                    newIcon.ShowBuffItem(buff.GetDisplayValue(), SingletonPass<GameDataManager>.instance.GetBuffIcon(buff.BuffType));
                    newIcon.SetTextVisibility(!buff.ShowIconOnly);
                    icons[buff.BuffType] = newIcon;
                    var desc = SingletonPass<GameDataManager>.instance.DescManager.BuffDescription(buff);
                    newIcon.SetDescInfo(desc.descName, desc.descTxt, desc.spriteType);
                }
            }
            else if (buff.StatusType == eStatusType.DeBuff)
            {
                if (!activeDebuffIcons.TryGetValue(owner, out var icons))
                {
                    icons = new Dictionary<eDebuffType, UIEntityBuffItem>();
                    activeDebuffIcons[owner] = icons;
                }
                if (!icons.ContainsKey(buff.DebuffType))
                {
                    var newIcon = LeanPool.Spawn(buffItem, iconParent, false);
                    newIcon.ShowBuffItem(buff.GetDisplayValue(), SingletonPass<GameDataManager>.instance.GetBuffIcon(buff.DebuffType));
                    newIcon.SetTextVisibility(!buff.ShowIconOnly);
                    icons[buff.DebuffType] = newIcon;
                    // Here the description comes from the status object itself, not from a search
                    // of ActiveStatus.
                    var desc = SingletonPass<GameDataManager>.instance.DescManager.DebuffDescription(buff);
                    newIcon.SetDescInfo(desc.descName, desc.descTxt, desc.spriteType);
                }
            }
        }
        else
        {
            // Individual icon behavior
            if (activeIndividualIcons.ContainsKey(buff))
                return; // Already has icon, don't show again

            // Non-stacking statuses are keyed by the object, so each instance gets its own icon; a
            // repeat Show for the same instance returns early above.
            var newIcon = LeanPool.Spawn(buffItem, iconParent, false);
            int value = buff.GetDisplayValue();
            string txt = value == 0 ? "" : $"{value}";
            // Amplify statuses show their MultiplierValue as text instead of the display value, so
            // a multiplier of 2 shows "2". The sprite is chosen by debuff type or buff type.
            if (buff is IAmplifyBuff AmplifyBuff)
            {
                txt = $"{AmplifyBuff.MultiplierValue}";
                if (buff.StatusType == eStatusType.DeBuff)
                    newIcon.ShowBuffItem(txt, SingletonPass<GameDataManager>.instance.GetBuffIcon(buff.DebuffType));
                else
                    newIcon.ShowBuffItem(txt, SingletonPass<GameDataManager>.instance.GetBuffIcon(buff.BuffType));
            }
            else if (buff.StatusType == eStatusType.DeBuff)
            {
                newIcon.ShowBuffItem(buff.GetDisplayValue(), SingletonPass<GameDataManager>.instance.GetBuffIcon(buff.DebuffType));
            }
            else
            {
                newIcon.ShowBuffItem(buff.GetDisplayValue(), SingletonPass<GameDataManager>.instance.GetBuffIcon(buff.BuffType));
            }
            newIcon.SetTextVisibility(!buff.ShowIconOnly);
            // Individual icons use the description that matches the status type, as update does.
            Description desc;
            // Any status type other than Buff takes the debuff description.
            if (buff.StatusType == eStatusType.Buff)
                desc = SingletonPass<GameDataManager>.instance.DescManager.BuffDescription(buff);
            else
                desc = SingletonPass<GameDataManager>.instance.DescManager.DebuffDescription(buff);
            newIcon.SetDescInfo(desc.descName, desc.descTxt, desc.spriteType);
            // The icon is recorded only after it is fully set up; the duplicate check at the top
            // reads this entry.
            activeIndividualIcons[buff] = newIcon;
        }
    }

    public void UpdateBuffIcon(StatusBase buff, Entity owner)
    {
        // Mirrors ShowBuffIcon: stacking statuses update the per-type icon, and others update the
        // icon for this exact object. With no existing icon nothing happens, so Show must come
        // first.
        if (buff.CanStackMultipleIcons)
        {
            // Original stacking behavior
            if (buff.StatusType == eStatusType.Buff
                && activeBuffIcons.TryGetValue(owner, out var icons)
                && icons.TryGetValue(buff.BuffType, out var icon))
            {
                // UseBuffItem refreshes the number, while text visibility and description are
                // reapplied so they follow the status's current state.
                icon.UseBuffItem(buff.GetDisplayValue());
                icon.SetTextVisibility(!buff.ShowIconOnly);
                var desc = SingletonPass<GameDataManager>.instance.DescManager.BuffDescription(buff);
                icon.SetDescInfo(desc.descName, desc.descTxt, desc.spriteType);
            }
            else if (buff.StatusType == eStatusType.DeBuff
                && activeDebuffIcons.TryGetValue(owner, out var dicons)
                && dicons.TryGetValue(buff.DebuffType, out var dicon))
            {
                dicon.UseBuffItem(buff.GetDisplayValue());
                dicon.SetTextVisibility(!buff.ShowIconOnly);
                var desc = SingletonPass<GameDataManager>.instance.DescManager.DebuffDescription(buff);
                dicon.SetDescInfo(desc.descName, desc.descTxt, desc.spriteType);
            }
        }
        else
        {
            // Individual icon behavior - direct update
            if (activeIndividualIcons.TryGetValue(buff, out var icon))
            {
                // Amplify buffs keep showing their multiplier, as when the icon was shown.
                if (buff is IAmplifyBuff AmplifyBuff)
                {
                    // This ShowBuffItem overload takes a sprite, so the icon's current sprite is
                    // passed back and only the text changes.
                    icon.ShowBuffItem($"{AmplifyBuff.MultiplierValue}", icon.BuffIcon);
                    icon.SetTextVisibility(!buff.ShowIconOnly);
                }
                else
                {
                    icon.UseBuffItem(buff.GetDisplayValue());
                }
                Description desc;
                if (buff.StatusType == eStatusType.Buff)
                {
                    desc = SingletonPass<GameDataManager>.instance.DescManager.BuffDescription(buff);
                }
                else
                {
                    desc = SingletonPass<GameDataManager>.instance.DescManager.DebuffDescription(buff);
                }
                icon.SetDescInfo(desc.descName, desc.descTxt, desc.spriteType);
            }
        }
    }

    public void HideBuffIcon(StatusBase buff, Entity owner)
    {
        // Stacking statuses clear the shared per-type entry and drop the owner's map when it
        // empties; other statuses remove only the icon tied to this object. Unknown owners, types
        // or objects are ignored.
        if (buff.CanStackMultipleIcons)
        {
            // Original stacking behavior
            if (buff.StatusType == eStatusType.Buff && activeBuffIcons.TryGetValue(owner, out var icons))
            {
                if (icons.TryGetValue(buff.BuffType, out var icon))
                {
                    icon.HideBuffItem();
                    icons.Remove(buff.BuffType);
                }
                if (icons.Count == 0)
                    activeBuffIcons.Remove(owner);
            }
            else if (buff.StatusType == eStatusType.DeBuff && activeDebuffIcons.TryGetValue(owner, out var dicons))
            {
                if (dicons.TryGetValue(buff.DebuffType, out var icon))
                {
                    icon.HideBuffItem();
                    dicons.Remove(buff.DebuffType);
                }
                if (dicons.Count == 0)
                    activeDebuffIcons.Remove(owner);
            }
        }
        else
        {
            // Individual icon behavior
            if (activeIndividualIcons.TryGetValue(buff, out var icon))
            {
                icon.HideBuffItem();
                // Removing the entry lets a later Show for the same object create a new icon.
                activeIndividualIcons.Remove(buff);
            }
        }
    }


}
