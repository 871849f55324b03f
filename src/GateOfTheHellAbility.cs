/*
 * Runs a boss's three-step swallow cycle over the player's spawned scroll cards.
 * SelectPatternIndex works as a small state machine keyed on the previous patternIndex and on
 * whether gulpObjectInfo holds a card: first a random pick among 0 to 2, then after a gulp (2)
 * either rumination (3) or the start of digestion (4), and after 4 always digestion (5).
 * AbilityDivision starts the coroutine for 2, 3 or 5 when the enemy's ability fires. The swallowed
 * card appears as an orb inside a buff item that moves from the gulp item to the digesting item.
 * Rumination or a stun hands the card back to the waiting list, while digestion never returns it
 * to a spawn list.
 */
using DG.Tweening;
using I2.Loc;
using Lean.Pool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GateOfTheHellAbility : EnemyAbilityBase
{
    #region 프리팹 정보
    [SerializeField]
    private UIPlayerDeckItem orbPrefab;

    [SerializeField]
    private BuffIcon gulpIcon;
    [SerializeField]
    private BuffIcon ruminationIcon;
    [SerializeField]
    private BuffIcon digestionIcon;

    [SerializeField]
    private ParticleSystem gulpOpenEff;
    [SerializeField]
    private ParticleSystem gulpCloseEff;
    [SerializeField]
    private AudioClip gulpOpenSnd;
    [SerializeField]
    private AudioClip gulpCloseSnd;
    [SerializeField]
    private GameObject gulpDeckTargetEff;
    [SerializeField]
    private GameObject gulpDeckTargetHitEff;

    [SerializeField]
    private ParticleSystem ruminationEff;
    [SerializeField]
    private AudioClip ruminationSnd;

    [SerializeField]
    private ParticleSystem digestionEff;
    [SerializeField]
    private AudioClip digestionStartSnd;
    [SerializeField]
    private AudioClip digestionSnd;

    [SerializeField]
    private ParticleSystem stunEff;
    [SerializeField]
    private AudioClip stunSnd;
    #endregion

    #region 서술문
    /// <summary>
    /// Built by the Update methods below. gulpDeckDescInfo and digestingDescInfo name the swallowed
    /// card once one is held.
    /// </summary>
    private DescInfo gulpDescInfo;
    private DescInfo ruminationDescInfo;
    private DescInfo digestingDescInfo;
    private DescInfo digestionDescInfo;
    private DescInfo gulpDeckDescInfo;
    #endregion

    #region 필요 요소
    /// <summary>
    /// Buff item shown while a card is swallowed but digestion has not started, and null otherwise.
    /// At most one of gulpBuffItem and digestingBuffItem is set at a time, and deckItem, the pooled
    /// orb, sits under whichever one is set.
    /// </summary>
    private UIEntityBuffItem gulpBuffItem;
    private UIPlayerDeckItem deckItem;
    private UIEntityBuffItem digestingBuffItem;
    /// <summary>
    /// Key for finding the current swallow item in BuffAbilityList. It is passed to ShowAbilityItem
    /// and then matched with == in UpdateGulpDeck and UpdateDigesting. Cor_Gulp replaces it with a
    /// new instance on each gulp.
    /// </summary>
    private BuffIcon gulpObjectIcon = new();

    /// <summary>
    /// The swallowed card. It is non-null from the gulp until rumination finishes, digestion
    /// finishes or the stun in Fainting gives it back.
    /// </summary>
    private SpawnObjectInfo gulpObjectInfo;

    /// <summary>
    /// Last chosen pattern. It drives the next choice in SelectPatternIndex and is also read by
    /// AbilityDivision, Fainting and UpdateDescriptionText.
    /// </summary>
    private int patternIndex;
    private bool isFainting;
    #endregion

    #region 한 번에 하나만 나올 수 있도록 패턴 확인
    /// <summary>
    /// Holds the last two random picks (0 to 2), oldest first, so that one pattern cannot be picked
    /// three times running.
    /// </summary>
    private List<int> patternPreList = new List<int>();
    #endregion
    public override void SetAbility()
    {
        _isSelectPattern = true;

        // Ability triggers go to AbilityDivision. Every damage event goes to Fainting, which only
        // acts during pattern 5.
        _selfEnemy.OnAbilityHandler += AbilityDivision;
        _selfEnemy.OnDamaged += Fainting;

        // Each of these three calls overwrites _descInfo and _Icon, so afterwards they hold the
        // digestion entries until UpdateDescriptionText picks by pattern.
        UpdateGulp();
        UpdateRumination();
        UpdateDigestion();

        UpdateGulpDeck();
        UpdateDigesting();
    }

    /// <summary>
    /// The result depends on the previous patternIndex, so each call advances the swallow cycle by
    /// one step and then refreshes the descriptions for the new step.
    /// </summary>
    public override int SelectPatternIndex()
    {
        // With no card held, waiting or on the field there is nothing to swallow, so pattern 6 is
        // forced. AbilityDivision has no case for it.
        if (gulpObjectInfo == null && ScrollSpawner.instance.WaitingSpawnList.Count + ScrollSpawner.instance.SpawnedList.Count == 0)
        {
            patternIndex = 6;
        }
        else if (gulpObjectInfo == null)
        {
            // Random.Range with ints excludes the upper bound, so this yields 0, 1 or 2.
            patternIndex = Random.Range(0, 3);

            if(patternPreList.Count == 2)
            {
                // Example: with [1, 1] stored, rerolls continue until the pick is 0 or 2, while
                // with [0, 1] any pick is kept. The new pick then replaces the oldest entry.
                if (patternPreList[0] == patternPreList[1])
                {
                    while (patternPreList.Contains(patternIndex))
                    {
                        patternIndex = Random.Range(0, 3);
                    }
                }
                patternPreList.Add(patternIndex);
                patternPreList.RemoveAt(0);
            }
            else
            {
                patternPreList.Add(patternIndex);
            }
        }
        else
        {
            // A card is held. After a gulp, the next step is rumination (3) or the start of
            // digestion (4) at even odds, and after 4 it is always 5. Any other previous value is
            // kept unchanged, for example 3 after a rumination that stopped early.
            if (patternIndex == 2)
            {
                patternIndex = Random.Range(3, 5);
                if(patternIndex == 4)
                {
                    // Digesting runs at selection time because AbilityDivision has no case for 4.
                    // The swap to the digesting item therefore happens as soon as 4 is chosen, and
                    // UpdateDescriptionText below then fills in the card name.
                    Digesting();
                }
            }
            else if(patternIndex == 4)
            {
                patternIndex = 5;
            }
        }

        UpdateDescriptionText();

        return patternIndex;
    }

    private void AbilityDivision()
    {
        switch (patternIndex)
        {
            case 2:
                // Pattern 2 can be chosen when only WaitingSpawnList has cards. With nothing on
                // the field the gulp is skipped and gulpObjectInfo stays null, so the next
                // selection is random again.
                if (ScrollSpawner.instance.SpawnedList.Count == 0)
                {
                    return;
                }
                StartCoroutine(Cor_Gulp());

                break;

            case 3:
                Rumination();
                break;

            case 5:
                StartCoroutine(Cor_Digestion());
                break;
            default: 
                break;
        }
    }
    #region 삼키기
    IEnumerator Cor_Gulp()
    {
        // enemyActionTime stays true for the whole coroutine and is cleared only at its end.
        _selfEnemy.enemyActionTime = true;

        _selfEnemy.SpriteController.SetSkillIndex(1);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(2f);
        gulpOpenEff.Play();
        AudioController.PlaySound(gulpOpenSnd);

        Camera.main.DOShakePosition(1.5f, 0.1f, 10, 90, false, ShakeRandomnessMode.Harmonic);
        // The target is drawn at random from the cards currently on the field. The check in
        // AbilityDivision guarantees this list is non-empty.
        gulpObjectInfo = ScrollSpawner.instance.SpawnedList[Random.Range(0, ScrollSpawner.instance.SpawnedList.Count)];
        PlayEffect(gulpDeckTargetEff, gulpObjectInfo.CurrentItem.transform, 2f);
        yield return new WaitForSeconds(2f);
        _selfEnemy.CameraShake();
        gulpOpenEff.Stop();

        _selfEnemy.SpriteController.SetSkillIndex(2);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(2f);

        gulpCloseEff.Play();
        AudioController.PlaySound(gulpCloseSnd);
        PlayEffect(gulpDeckTargetHitEff, gulpObjectInfo.CurrentItem.transform, 1f);

        // Runs after gulpObjectInfo is set so the text names the card. gulpBuffItem is null at
        // this point in the cycle, so only gulpDeckDescInfo is rebuilt, ready for the
        // ShowAbilityItem call below.
        UpdateGulpDeck();

        gulpObjectInfo.CurrentItem.SetSelfDestroy(true);
        gulpObjectInfo.CurrentItem.DissolveAnim();
        // Once it leaves the spawn lists, the card exists only as gulpObjectInfo until rumination
        // or a stun puts it back in WaitingSpawnList.
        ScrollSpawner.instance.RemoveFromSpawnLists(gulpObjectInfo.DeckData);
        gulpObjectIcon = new BuffIcon();

        gulpBuffItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, gulpDeckDescInfo, gulpObjectIcon);
        deckItem = LeanPool.Spawn(orbPrefab, gulpBuffItem.transform);
        // The orb gets its own DeckData, built from the card's SO at the card's effective upgrade
        // level, instead of reusing the card's DeckData.
        DeckData orbData = new DeckData(gulpObjectInfo.DeckData.SO, gulpObjectInfo.EffectiveUpgradeLevel, null);
        deckItem.SetPlayerDeck(orbData, ScrollSpawner.instance.GetVisualSO(orbData.SO.Rarity));
        deckItem.Orb.gameObject.SetActive(true);

        _selfEnemy.BuffAbilityList.Add(gulpBuffItem);

        // Idle index 1 keeps the swallowing sprite until rumination or digestion resets it to 0,
        // or a stun sets it to 2.
        _selfEnemy.SpriteController.SetIdleIndex(1);
        yield return new WaitForSeconds(1f);

        _selfEnemy.enemyActionTime = false;
    }

    private void Rumination()
    {
        StartCoroutine(Cor_Rumination());
    }

    /// <summary>
    /// Plays four alternating mouth frames, then casts each effect of the swallowed scroll at its
    /// effective upgrade level, with this enemy as the caster.
    /// </summary>
    IEnumerator Cor_Rumination()
    {
        _selfEnemy.enemyActionTime = true;
        AudioController.PlaySound(ruminationSnd);

        _selfEnemy.SpriteController.SetSkillIndex(3);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        yield return new WaitForSeconds(0.5f);
        ruminationEff.Play();

        _selfEnemy.SpriteController.SetSkillIndex(4);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        yield return new WaitForSeconds(0.5f);
        ruminationEff.Play();

        _selfEnemy.SpriteController.SetSkillIndex(3);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        yield return new WaitForSeconds(0.5f);
        ruminationEff.Play();

        _selfEnemy.SpriteController.SetSkillIndex(4);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(0.5f);
        _selfEnemy.SpriteController.SetIdleIndex(0);
        yield return new WaitForSeconds(1f);

        var scrollSO = gulpObjectInfo.DeckData.SO as ScrollSO;
        _selfEnemy.SpriteController.SetSkillIndex(0);
        foreach (var effect in scrollSO.GetEffectsByLevel(gulpObjectInfo.EffectiveUpgradeLevel))
        {
            _selfEnemy.ResetStopAction();

            // CurrentlyExecutingDeck is set only while each effect runs and is cleared after it.
            SingletonPass<GameDataManager>.instance.CurrentlyExecutingDeck = gulpObjectInfo.DeckData;
            yield return StartCoroutine(effect.Execute(_selfEnemy, scrollSO, 1f));
            // Waits until the player is out of its own action before finishing this effect.
            yield return new WaitUntil(() => { return !_battleSystem.Player.enemyActionTime; });

            _selfEnemy.EffectExecuted();
            SingletonPass<GameDataManager>.instance.CurrentlyExecutingDeck = null;

            // HasStopAction is a nullable flag. The loop waits until it holds a value, ends the
            // whole rumination on true, and otherwise pauses 0.2 seconds before the next effect.
            // Ending early skips the lines after the loop, which leaves gulpObjectInfo set and the
            // gulp item shown.
            yield return new WaitUntil(() => { return _selfEnemy.HasStopAction != null; });
            if (_selfEnemy.HasStopAction == true)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.2f);
        }

        _selfEnemy.enemyActionTime = false;
        // The card goes back to the waiting list, not directly onto the field.
        ScrollSpawner.instance.WaitingSpawnList.Add(gulpObjectInfo);
        gulpObjectInfo = null;

        RemoveGulpItem();
    }

    /// <summary>
    /// Swaps the gulp item for the digesting item, passing the same gulpObjectIcon so the lookup in
    /// UpdateDigesting finds it. It then re-parents the orb, and the zeroed offsets make the orb's
    /// rect match its anchors in the new parent.
    /// </summary>
    private void Digesting()
    {
        _selfEnemy.BuffAbilityList.Remove(gulpBuffItem);
        gulpBuffItem.gameObject.SetActive(false);
        gulpBuffItem = null;

        digestingBuffItem = Singleton<EnemyActionManager>.instance.ShowAbilityItem(_selfEnemy.BuffParent, 0, digestingDescInfo, gulpObjectIcon);

        deckItem.transform.SetParent(digestingBuffItem.transform);
        deckItem.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        deckItem.GetComponent<RectTransform>().offsetMin = Vector2.zero;

        _selfEnemy.BuffAbilityList.Add(digestingBuffItem);
    }
    #endregion

    #region 소화
    /// <summary>
    /// Ends the cycle: the card is dropped without going back to any spawn list, the digesting item
    /// and orb are removed, and the enemy gains 1 power.
    /// </summary>
    IEnumerator Cor_Digestion()
    {
        _selfEnemy.enemyActionTime = true;

        _selfEnemy.SpriteController.SetSkillIndex(5);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(1f);
        AudioController.PlaySound(digestionStartSnd);
        yield return new WaitForSeconds(2f);

        _selfEnemy.SpriteController.SetSkillIndex(6);
        _selfEnemy.EntityAnimator.SetBool(_selfEnemy.SkillAnimBool, true);
        _selfEnemy.SkillDelayCoroutine(1f);
        AudioController.PlaySound(digestionSnd);
        digestionEff.Play();
        _selfEnemy.SpriteController.SetIdleIndex(0);
        yield return new WaitForSeconds(1f);

        gulpObjectInfo = null;
        RemoveDigestingItem();

        _selfEnemy.AddPower(1);
        _selfEnemy.enemyActionTime = false;
    }
    #endregion

    /// <summary>
    /// Both remove methods need their buff item and deckItem to be set. The buff item is hidden and
    /// unlisted, while the orb goes back to the LeanPool pool.
    /// </summary>
    private void RemoveGulpItem()
    {
        _selfEnemy.BuffAbilityList.Remove(gulpBuffItem);
        gulpBuffItem.gameObject.SetActive(false);
        gulpBuffItem = null;

        deckItem.Orb.gameObject.SetActive(false);
        LeanPool.Despawn(deckItem);
    }

    private void RemoveDigestingItem()
    {
        _selfEnemy.BuffAbilityList.Remove(digestingBuffItem);
        digestingBuffItem.gameObject.SetActive(false);
        digestingBuffItem = null;

        deckItem.Orb.gameObject.SetActive(false);
        LeanPool.Despawn(deckItem);
    }

    /// <summary>
    /// A stun applies only during digestion (pattern 5), only when a hit leaves ShieldPoint at 0,
    /// and only while a card is still held. The card then goes back to the waiting list instead of
    /// being digested.
    /// </summary>
    private void Fainting(Entity attacker)
    {
        if(patternIndex != 5)
        {
            return;
        }

        if(_selfEnemy.ShieldPoint == 0)
        {
            if (gulpObjectInfo == null)
            {
                return;
            }

            ScrollSpawner.instance.WaitingSpawnList.Add(gulpObjectInfo);
            gulpObjectInfo = null;
            // By pattern 5 Digesting has already cleared gulpBuffItem and set digestingBuffItem,
            // so the digesting item and its orb are removed here.
            RemoveDigestingItem();

            stunEff.Play();
            AudioController.PlaySound(stunSnd);
            _selfEnemy.SpriteController.SetIdleIndex(2);
            // Adds a Fainting debuff with value 1. The stunned idle sprite (index 2) stays until
            // FaintingRemove sees the debuff gone.
            _selfEnemy.StatusMgr.AddBuff(_selfEnemy.StatusMgr.GetDebuffBaseForType(eDebuffType.Fainting), 1);

            isFainting = true;
            // Subscribes once per stun. FaintingRemove unsubscribes itself after recovery.
            _selfEnemy.OnStatusChanged += FaintingRemove;
        }
    }

    /// <summary>
    /// Runs on every status change while subscribed. isFainting stops it from acting once the stun
    /// is already over.
    /// </summary>
    private void FaintingRemove()
    {
        if(isFainting == false)
        {
            return;
        }

        if(_selfEnemy.StatusMgr.HasDebuffType(eDebuffType.Fainting) == false)
        {
            _selfEnemy.SpriteController.SetIdleIndex(0);
            isFainting = false;
            _selfEnemy.OnStatusChanged -= FaintingRemove;
        }
    }

    #region 서술문 갱신
    /// <summary>
    /// UpdateGulp, UpdateRumination and UpdateDigestion each set the primary _descInfo and _Icon
    /// for their pattern, so whichever runs last wins.
    /// </summary>
    void UpdateGulp()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Gulp");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Gulp");

        gulpDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.Gulp };
        _descInfo = gulpDescInfo;

        _Icon = gulpIcon;
    }
    void UpdateRumination()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Rumination");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Rumination");

        ruminationDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.Rumination };
        _descInfo = ruminationDescInfo;

        _Icon = ruminationIcon;
    }
    void UpdateDigesting()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Digesting");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Digesting");

        // The localized text takes the card name as its {0} argument. With no card held, the text
        // stays unformatted.
        if (gulpObjectInfo != null)
        {
            string translation = LocalizationManager.GetTranslation($"DeckName/Name_{gulpObjectInfo.DeckData.SO.ID}");
            desc = string.Format(desc, translation);
        }

        digestingDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.Digestion };

        // Updates the shown item's text in place. The item is located by gulpObjectIcon, and if it
        // is no longer in BuffAbilityList nothing changes.
        if (digestingBuffItem != null)
        {
            int index = _selfEnemy.BuffAbilityList.FindIndex(x => x.BuffIcon == gulpObjectIcon);
            if (index < 0)
            {
                return;
            }
            _selfEnemy.BuffAbilityList[index].SetDescInfo(digestingDescInfo);
            digestingBuffItem = _selfEnemy.BuffAbilityList[index];
        }
    }

    void UpdateDigestion()
    {
        string title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Digestion");
        string desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_Digestion");

        digestionDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.Digestion };
        _descInfo = digestionDescInfo;

        _Icon = digestionIcon;
    }

    /// <summary>
    /// Same scheme as UpdateDigesting, but for the item shown between the gulp and the start of
    /// digestion.
    /// </summary>
    void UpdateGulpDeck()
    {
        string title = "";
        string desc = "";

        title = LocalizationManager.GetTranslation("PatternNameDesc/Keyword_Gulp");
        desc = LocalizationManager.GetTranslation("PatternInfoDesc/Action_GulpDeck");

        if (gulpObjectInfo != null)
        {
            string translation = LocalizationManager.GetTranslation($"DeckName/Name_{gulpObjectInfo.DeckData.SO.ID}");
            desc = string.Format(desc, translation);
        }

        gulpDeckDescInfo = new DescInfo { Title = title, Description = desc, Type = eAbilityType.Gulp };

        if (gulpBuffItem != null)
        {
            int index = _selfEnemy.BuffAbilityList.FindIndex(x => x.BuffIcon == gulpObjectIcon);
            if (index < 0)
            {
                return;
            }
            _selfEnemy.BuffAbilityList[index].SetDescInfo(gulpDeckDescInfo);
            gulpBuffItem = _selfEnemy.BuffAbilityList[index];
        }
    }
    #endregion

    /// <summary>
    /// Patterns 0, 1, 4 and 6 leave the primary description from the previous call unchanged. The
    /// two card descriptions are refreshed on every call.
    /// </summary>
    protected override void UpdateDescriptionText()
    {
        switch (patternIndex)
        {
            case 2:
                UpdateGulp();
                break;
            case 3:
                UpdateRumination();
                break;
            case 5:
                UpdateDigestion();
                break;
            default: break;
        }
        UpdateGulpDeck();
        UpdateDigesting();
    }
}
