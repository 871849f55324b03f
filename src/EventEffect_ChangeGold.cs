/*
 * Adds or removes gold for a mystery event choice. Calculate chooses the abyss amount when the
 * abyss check passes and that amount is nonzero, otherwise the base amount, and scales negative
 * amounts by the relic manager's gold cost multiplier. Apply then adds gains or spends costs
 * before completing through the base effect.
 */
using System;
using UnityEngine;

public class EventEffect_ChangeGold : BaseMysteryEventEffect
{
    [SerializeField] private int baseGoldAmount;    // 기본 골드 증감량. 음수는 비용.
    [SerializeField] private int abyssOverrideAmount;   // 심연 모드 전용 증감량.
    
    public int Calculate()
    {
        // A zero override counts as no override: base -30 and abyss 0 still give -30 in abyss
        // mode.
        int resultGold = (SingletonPass<GameDataManager>.instance.AbyssLevelManager.MysteryEventAbyssCheck() && abyssOverrideAmount != 0) ? abyssOverrideAmount : baseGoldAmount;
        
        if (resultGold < 0)
        {
            int multiplier = 1;
            RelicManager relicMgr = mysteryEventUIMgr.RelicManager;
            if (relicMgr != null)
            {
                multiplier *= relicMgr.GetGoldCostMultiplier();
            }
            
            resultGold *= multiplier;
        }
        return resultGold;

    }
    
    /// <summary>
    /// Stores the UI manager first because Calculate reads its RelicManager; a result of -60
    /// returns 60.
    /// </summary>
    public int CalculateAbsoluteLoss(MysteryEventUIManager uiManager)
    {
        this.mysteryEventUIMgr = uiManager;
        
        int calculatedValue = Calculate();
        return Mathf.Abs(calculatedValue);
    }
    
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        int resultGold = Calculate();

        // 골드 획득/비용 소리
        AudioController.PlaySound(AudioController.Sounds.getGold, 1f, 0, 1f);
        
        // 골드 증감 계산
        if (resultGold > 0)
        {
            SingletonPass<GameDataManager>.instance.AddGold(resultGold);
        }
        else if (resultGold < 0)
        {
            int currentGold = SingletonPass<GameDataManager>.instance.stageProgressData.gold;
            // Caps the spend at the gold held: a cost of 60 with 40 gold spends 40.
            int actualSpend = Mathf.Min(-resultGold, currentGold);
            SingletonPass<GameDataManager>.instance.TrySpendGold(actualSpend);
        }
        
        base.Apply(onCompleteWithResultIndex, choice);
    }
}
