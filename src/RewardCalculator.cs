/*
 * Builds reward offers for a run. PickDecks draws scroll rewards and PickRelics draws relic
 * rewards, and each returns a list of RewardData. Both read shared run state from the
 * GameDataManager singleton: the current map node, the elite-challenge flag, stage progress, and
 * owned and presented relics. Both draw by rolling one random value against cumulative rare and
 * uncommon thresholds, then remove the pick from its rarity pool so it cannot be drawn again in
 * the same call. PickDecks also raises the stored scroll rare bonus, and PickRelics adds
 * everything it returns to PresentedRelics, so later calls see both changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
public class RewardCalculator : MonoBehaviour
{
    List<RewardData> currentRewardList = new List<RewardData>();
    List<UIRewardItem> currentRewardUIItems = new List<UIRewardItem>();

    /// <summary>
    /// These properties hand out the live lists rather than copies, so callers that modify them
    /// change this component's state.
    /// </summary>
    public List<RewardData> CurrentRewardList => currentRewardList;
    public List<UIRewardItem> CurrentRewardUIItems => currentRewardUIItems;

    void Start()
    {
    }

    /// <summary>
    /// Returns up to count scroll rewards. It returns fewer when every pool runs out, and an empty
    /// list when GameDataManager has no scrolls.
    /// </summary>
    public List<RewardData> PickDecks(int count)
    {
        List<ScrollSO> allScrolls = SingletonPass<GameDataManager>.instance.ScrollSOList;

        if (allScrolls == null || allScrolls.Count == 0)
            return new List<RewardData>();

        // ToList builds separate pools, so removing picks below leaves ScrollSOList untouched.
        // Scrolls of any other rarity are never offered.
        var commonPool = allScrolls.Where(scrollSO => scrollSO.Rarity == eObjectRarity.Common).ToList();
        var uncommonPool = allScrolls.Where(scrollSO => scrollSO.Rarity == eObjectRarity.Uncommon).ToList();
        var rarePool = allScrolls.Where(scrollSO => scrollSO.Rarity == eObjectRarity.Rare).ToList();

        // The base rare chance is -10% plus the stored bonus, which is kept in percent. For
        // example, a bonus of 15 gives -0.1 + 0.15 = 0.05 before node adjustments, and a negative
        // total is clamped to zero below.
        float rareRate = -0.1f + (SingletonPass<GameDataManager>.instance.stageProgressData.scrollRareBonusRate / 100f);
        float uncommonRate = 0.4f;

        Map.NodeType currentNode;
        // An elite challenge uses the elite rates whatever the current map node is.
        if (SingletonPass<GameDataManager>.instance.isEliteChallenge)
        {
            currentNode = Map.NodeType.EliteEnemy; 
        }
        else
        {
            currentNode = SingletonPass<GameDataManager>.instance.currentNode;
        }
        // Enemy and Event nodes add 2 points and elite nodes add 8. Boss sets the rare band to the
        // whole range and removes the uncommon band. Other node types keep the base rates.
        // Example: a bonus of 15 on an Enemy node gives 0.05 + 0.02 = 0.07.
        switch (currentNode)
        {
            case Map.NodeType.Enemy:
            case Map.NodeType.Event:
                rareRate += 0.02f;
                break;
            case Map.NodeType.EliteEnemy:
                rareRate += 0.08f;
                break;
            case Map.NodeType.Boss:
                rareRate = 1f;
                uncommonRate = 0f;
                break;
        }
        // Only rareRate is clamped. A large uncommonRate simply shrinks or removes the common
        // band.
        rareRate = Mathf.Clamp01(rareRate);

        // 덱 보상 변주 기능
        float uncommonBonus = 0f;
        // The stored floor is offset by one before the checks, so a stored 1 counts as floor 2
        // (+0.2 uncommon) and stored 2 or 3 counts as floors 3–4 (+0.4). Any other floor adds
        // nothing.
        int currentFloor = SingletonPass<GameDataManager>.instance.stageProgressData.currentFloor + 1;
        int selectLevel = SingletonPass<GameDataManager>.instance.stageProgressData.selectLevel;

        // 2층일 경우: 20%
        if (currentFloor == 2)
        {
            uncommonBonus = 0.2f;
        }
        // 3~4층(3, 4)일 경우: 40%
        else if (currentFloor == 3 || currentFloor == 4)
        {
            uncommonBonus = 0.4f;
        }

        // At selectLevel 12 or above the floor bonus is halved. For example, floor 3 gives 0.4 ×
        // 0.5 = 0.2, so uncommonRate becomes 0.6. The bonus is added even on a Boss node, after
        // uncommonRate was set to 0.
        if (selectLevel>=12)
        {
            uncommonBonus*=0.5f;
        }
        uncommonRate += uncommonBonus;

        List<RewardData> resultRewards = new List<RewardData>();

        // Stops early once all three pools are empty, so the result can be shorter than count.
        for (int i = 0; i < count; i++)
        {
            if (commonPool.Count + uncommonPool.Count + rarePool.Count == 0)
                break;

            ScrollSO pickedCard = null;
            bool isPicked = false;
            int attempts = 0;

            // A roll below rareRate picks rare, below rareRate + uncommonRate picks uncommon, and
            // anything else picks common. An empty rare or uncommon pool lets the roll fall
            // through to the next band. Nothing is picked only when commonPool is empty and the
            // roll lands in the common band; the roll then repeats, up to 100 attempts.
            while (!isPicked && attempts < 100)
            {
                attempts++;
                float roll = UnityEngine.Random.value;

                if (roll < rareRate && rarePool.Count > 0)
                {
                    int idx = UnityEngine.Random.Range(0, rarePool.Count);
                    pickedCard = rarePool[idx];
                    rarePool.RemoveAt(idx);
                    isPicked = true;
                }
                else if (roll < rareRate + uncommonRate && uncommonPool.Count > 0)
                {
                    int idx = UnityEngine.Random.Range(0, uncommonPool.Count);
                    pickedCard = uncommonPool[idx];
                    uncommonPool.RemoveAt(idx);
                    isPicked = true;
                }
                else if (commonPool.Count > 0)
                {
                    int idx = UnityEngine.Random.Range(0, commonPool.Count);
                    pickedCard = commonPool[idx];
                    commonPool.RemoveAt(idx);
                    isPicked = true;
                }
            }

            if(isPicked && pickedCard != null)
            {
                resultRewards.Add(new RewardData { rewardType = RewardType.Scroll, data = pickedCard });
                // ResetScrollRareRate runs once for each rare scroll in the offer.
                if(pickedCard.Rarity == eObjectRarity.Rare)
                {
                    SingletonPass<GameDataManager>.instance.ResetScrollRareRate();
                }
            }
        }

        // This runs after any reset above, so every call raises the bonus by count whether or not
        // a rare was picked. For example, a 3-scroll offer adds 3 percentage points to the next
        // call's base rare chance.
        SingletonPass<GameDataManager>.instance.stageProgressData.scrollRareBonusRate += count;

        return resultRewards;
    }

    /// <summary>
    /// With isChallengeSuccess, every relic that is neither owned nor already presented is equally
    /// likely. Otherwise rarity bands decide the draw, and only elite and boss nodes yield
    /// anything.
    /// </summary>
    public List<RewardData> PickRelics(int count, bool isChallengeSuccess = false)
    {
        var currentNode = SingletonPass<GameDataManager>.instance.currentNode;

        List<RelicSO> allRelics = SingletonPass<GameDataManager>.instance.RelicSOList;
        var ownedRelics = SingletonPass<GameDataManager>.instance.OwnedRelics;
        var presentedRelics = SingletonPass<GameDataManager>.instance.PresentedRelics;

        // 이미 가진 것 + 이번 런에서 이미 보여준 유물 → 보상 후보에서 제외
        var excluded = new HashSet<RelicSO>(ownedRelics.Concat(presentedRelics));

        // 최종 보상이 담길 리스트
        var resultRewards = new List<RewardData>();

        if (isChallengeSuccess)
        {
            // Any rarity is eligible here, and each remaining relic has the same chance.
            var pool = allRelics
                .Where(relicSO => !excluded.Contains(relicSO))
                .ToList();

            for (int i = 0; i < count; i++)
            {
                if (pool.Count == 0)
                {
                    Debug.LogWarning("도전 보상 유물을 더 이상 뽑을 수 없습니다. (획득 가능한 유물 없음)");
                    break;
                }

                int idx = UnityEngine.Random.Range(0, pool.Count);
                var pickedRelic = pool[idx];

                resultRewards.Add(new RewardData
                {
                    rewardType = RewardType.Relic,
                    data = pickedRelic
                });

                excluded.Add(pickedRelic);
                pool.RemoveAt(idx);
            }
        }
        else
        {
            // 노드에서 직접 유물을 얻을 때(엘리트, 보스)
            var commonPool = allRelics
                .Where(relicSO =>
                    relicSO.Rarity == eObjectRarity.Common &&
                    !excluded.Contains(relicSO))
                .ToList();
            // Every band pool also skips owned and presented relics, so a band can be empty even
            // when relics of that rarity exist.
            var uncommonPool = allRelics
                .Where(relicSO =>
                    relicSO.Rarity == eObjectRarity.Uncommon &&
                    !excluded.Contains(relicSO))
                .ToList();
            var rarePool = allRelics
                .Where(relicSO =>
                    relicSO.Rarity == eObjectRarity.Rare &&
                    !excluded.Contains(relicSO))
                .ToList();

            // The switch below replaces these defaults for the two node types that give relics.
            float uncommonRate = 1.0f;
            float rareRate = 0f;

            if (SingletonPass<GameDataManager>.instance.isEliteChallenge)
            {
                currentNode = Map.NodeType.EliteEnemy;
            }
            else
            {
                currentNode = SingletonPass<GameDataManager>.instance.currentNode;
            }

            // Elite: a roll below 0.1 is rare, below 0.65 is uncommon, and the remaining 35% is
            // common. Boss makes the rare band the whole range. Any other node returns an empty
            // list before the presented-relic recording at the end.
            switch (currentNode)
            {
                case Map.NodeType.EliteEnemy:
                    uncommonRate = 0.55f;
                    rareRate = 0.1f;
                    break;
                case Map.NodeType.Boss:
                    rareRate = 1f;
                    uncommonRate = 0f;
                    break;
                default:
                    return new List<RewardData>();
            }

            for (int i = 0; i < count; i++)
            {
                if (commonPool.Count + uncommonPool.Count + rarePool.Count == 0)
                    break;

                RelicSO pickedRelic = null;
                bool isPicked = false;
                int attempts = 0;

                // Same band fall-through and 100-attempt cap as in PickDecks.
                while (!isPicked && attempts < 100)
                {
                    attempts++;
                    float roll = UnityEngine.Random.value;

                    if (roll < rareRate && rarePool.Count > 0)
                    {
                        int idx = UnityEngine.Random.Range(0, rarePool.Count);
                        pickedRelic = rarePool[idx];
                        rarePool.RemoveAt(idx);
                        isPicked = true;
                    }
                    else if (roll < rareRate + uncommonRate && uncommonPool.Count > 0)
                    {
                        int idx = UnityEngine.Random.Range(0, uncommonPool.Count);
                        pickedRelic = uncommonPool[idx];
                        uncommonPool.RemoveAt(idx);
                        isPicked = true;
                    }
                    else if (commonPool.Count > 0)
                    {
                        int idx = UnityEngine.Random.Range(0, commonPool.Count);
                        pickedRelic = commonPool[idx];
                        commonPool.RemoveAt(idx);
                        isPicked = true;
                    }
                }

                if (isPicked && pickedRelic != null)
                {
                    resultRewards.Add(new RewardData
                    {
                        rewardType = RewardType.Relic,
                        data = pickedRelic
                    });
                }
            }
        }

        // 이번 런에서 '선보인' 유물들을 기록
        foreach (var reward in resultRewards)
        {
            // Runs after either branch, so each relic returned here is excluded from later
            // PickRelics calls through PresentedRelics, even if the player never takes it.
            SingletonPass<GameDataManager>.instance.PresentedRelics.Add((RelicSO)reward.data);
        }

        return resultRewards;
    }

}
