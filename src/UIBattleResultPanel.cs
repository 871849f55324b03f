/*
 * Shows the end-of-run result screen, records the run's experience into the save slot, and walks
 * the player through any rewards it unlocked. Each time the object is enabled, a coroutine resets
 * the widgets, scores the quests, saves the slot, builds the reward lists and then plays a DOTween
 * sequence, starting a new one after every level-up so the experience bar can be reset between
 * levels. Scoring fills shared fields (allScore, levelUpCount, currentExp, maxExp, currentLevel,
 * the unlock lists and flags) that the save step, the sequence and the button handlers all read
 * afterwards. After the animation, the confirm button steps through a queue of reward panels
 * before the character-select and replay buttons slide in, and those two buttons leave the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIBattleResultPanel : MonoBehaviour
{
    #region Func

    /// <summary>
    /// Hooks up every button handler once. The three reward-panel confirm buttons share one handler
    /// because each only closes the open panel and advances the queue.
    /// </summary>
    private void Awake()
    {
        brpResultSelectCharacterBtn.onClick.AddListener(() => OnClickSelectCharacter());
        brpResultReplayBtn.onClick.AddListener(() => OnClickReplay());
        brpResultConfirmBtn.onClick.AddListener(() => OnClickConfirm());
        brpNDConfirmBtn.onClick.AddListener(() => OnClickUnlockPanelConfirm());
        brpNRConfirmBtn.onClick.AddListener(() => OnClickUnlockPanelConfirm());
        brpNCConfirmBtn.onClick.AddListener(() => OnClickUnlockPanelConfirm());
        
        // The collected-item panel is switched on once per Awake, not each time a result is shown.
        ActiveStovePanel();
    }

    /// <summary>
    /// Must be called before the object is enabled. OnEnable starts the sequence at once, and every
    /// later step branches on this value, including the sprite array lookups by its integer value.
    /// </summary>
    public void SetBRPType(eResultType type)
    {
        brpType = type;
    }

    /// <summary>
    /// Every activation replays the whole result flow, so it also re-scores and re-saves the slot
    /// each time the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        AudioController.ReleaseMusic();
        StartCoroutine(PlayBattleResultSequence());
    }

    #endregion

    #region BattleResultPanel

    private IEnumerator PlayBattleResultSequence()
    {
        // Kills any sequence left from an earlier showing so its tweens do not fight the positions
        // reset below.
        brpSeq.Kill();
        brpSeq = DOTween.Sequence();

        brpResultPanel.SetActive(false);
        brpNewDeckPanel.SetActive(false);
        brpNewRelicPanel.SetActive(false);
        brpNewCharacterPanel.SetActive(false);

        // Order matters here. InitBattleResultPanel scores the quests against the exp saved before
        // this battle. SlotDataSave then adds allScore to the slot and sets unlockCharacterID and
        // characterID. Only after that can the reward panels be built and the sequence test the
        // new saved exp.
        InitBattleResultPanel();
        SlotDataSave(); // 데이터 초기화 방지
        InitBattleResultNewDeckPanel();
        InitBattleResultNewRelicPanel();
        InitBattleResultNewCharacterPanel();
        brpResultPanel.SetActive(true);

        if (brpType == eResultType.Fail)
        {
            AudioController.PlaySound(brpResultFailSnd, 1f, 0f, 1f);
        }
        else if (brpType == eResultType.Clear)
        {
            AudioController.PlaySound(brpResultClearSnd, 1f, 0f, 1f);
        }

        if (brpType == eResultType.Fail)
        {
            brpResultFailEff.Play();
        }

        // Fades in the background, then slides the result text from y -203 to -103 while it fades
        // in, then the character image from -280 to -197. Each Append waits for the previous step,
        // and each Join runs alongside it.
        brpSeq.Append(brpResultBgImg.DOFade(1f, 0.3f));
        brpSeq.Append(brpResultTxt.GetComponent<RectTransform>().DOAnchorPosY(-103f, 0.5f).SetEase(Ease.OutIn));
        brpSeq.Join(brpResultTxt.DOFade(1f, 0.5f));
        brpSeq.Append(brpResultCharacterImg.GetComponent<RectTransform>().DOAnchorPosY(-197f, 0.3f));
        brpSeq.Join(brpResultCharacterImg.DOFade(1f, 0.3f));

        // Only the aura matching the result was enabled in InitBattleResultPanel, so only that one
        // is animated: index 0 for failure, index 1 otherwise.
        if (brpType == eResultType.Fail)
        {
            brpSeq.Join(
                brpResultAuraImg[0].GetComponent<RectTransform>().DOAnchorPosY(80f, 0.5f).SetEase(Ease.OutIn).SetDelay(0.1f)
            );
            brpSeq.Join(brpResultAuraImg[0].DOFade(1f, 0.5f).SetDelay(0.1f));
        }
        else
        {
            brpSeq.Join(
                brpResultAuraImg[1].GetComponent<RectTransform>().DOAnchorPosY(272f, 0.5f).SetEase(Ease.OutIn)
                    .SetDelay(0.1f));
            brpSeq.Join(brpResultAuraImg[1].DOFade(1f, 0.5f).SetDelay(0.1f));
        }

        // JoinCallback fires at the start time of the last step added, so the clear particles
        // start as the character slides in.
        brpSeq.JoinCallback(() =>
        {
            if (brpType == eResultType.Clear)
            {
                brpResultClearEff.Play();
            }
        });

        // Score rows are switched on together, each told to wait 0.4 s longer than the one before:
        // rows 0, 1 and 2 get delays 0, 0.4 and 0.8. The following 1 s interval is fixed and does
        // not wait for the rows to finish.
        brpSeq.AppendCallback(() =>
        {
            float interval = 0.4f;
            for (int i = 0; i < brpScoreListItems.Count; i++)
            {
                float appearTime = i * interval;

                brpScoreListItems[i]._delay = appearTime;
                brpScoreListItems[i].gameObject.SetActive(true);
            }
        });

        brpSeq.AppendInterval(1f);

        brpSeq.Append(brpResultAllScorePanel.GetComponent<RectTransform>().DOAnchorPosY(-190f, 0.5f).SetEase(Ease.OutIn));
        brpSeq.Join(brpResultAllScorePanel.DOFade(1f, 0.5f));
        // Counts the total-score text up from 0 to allScore over 0.5 s. allScore is still the full
        // score at this point, because the level-up callbacks below lower it only later.
        brpSeq.Append(DOTween.To(() => 0, x => brpResultAllScoreValTxt.text = x.ToString(), allScore, 0.5f)
            .SetEase(Ease.Linear));
        brpSeq.Append(
            brpResultUnlockPanel.GetComponent<RectTransform>().DOAnchorPosY(-220f, 0.5f).SetEase(Ease.OutIn));
        brpSeq.Join(brpResultUnlockPanel.DOFade(1f, 0.5f));
        if (levelUpCount != 0)
        {
            // The coroutine waits on each level-up callback. A sequence that has played takes no new
            // steps, so the steps after each wait go into a fresh sequence.
            for (int i = 0; i < levelUpCount; i++)
            {
                // Each pass fills the bar to full, counts the text from currentExp to maxExp, and
                // swaps the lock icon for the unlock icon. isEndAnim is local to the pass, so
                // WaitUntil returns only after this pass's callback has run.
                bool isEndAnim = false;
                brpSeq.Append(brpResultUnlockFillImg.DOFillAmount(1f, 0.5f));
                brpSeq.Join(brpResultUnlockExpTxt.DOCounter((int)currentExp, (int)maxExp, 0.5f));
                brpSeq.Append(brpResultLockIconObj.transform.DOScale(1.5f, 0.3f));
                brpSeq.Join(brpResultLockIconObj.DOFade(0f, 0.3f));
                brpSeq.Join(brpResultUnlockIconObj.transform.DOScale(1.3f, 0.5f).SetEase(Ease.OutIn));
                brpSeq.Join(brpResultUnlockIconObj.DOFade(1f, 0.5f));
                brpSeq.AppendCallback(delegate
                {
                    // If another level exists, the bar restarts on it and allScore drops by the
                    // exp that filled the old bar. Example: currentExp 30, maxExp 100 and allScore
                    // 150 give allScore 80, currentExp 0, and maxExp set to the next level's
                    // LevelNeedExp entry.
                    if (SingletonPass<GameDataManager>.instance.LevelNeedExp.Count > currentLevel + 1)
                    {
                        currentLevel++;
                        allScore -= Mathf.RoundToInt((maxExp - currentExp));
                        currentExp = 0f;
                        maxExp = SingletonPass<GameDataManager>.instance.LevelNeedExp[currentLevel];
                        brpResultUnlockFillImg.fillAmount = 0f;
                        brpResultUnlockExpTxt.text = 0.ToString();
                        brpResultUnlockMaxExpTxt.text = maxExp.ToString();
                    }
                    else if (SingletonPass<GameDataManager>.instance.LevelNeedExp.Count == currentLevel + 1)
                    {
                        // On the final level the bar is pinned full and allScore is zeroed, so
                        // nothing is left for the closing fill step.
                        currentLevel++;
                        allScore = 0;
                        currentExp = maxExp;
                        brpResultUnlockFillImg.fillAmount = 1f;
                        brpResultUnlockExpTxt.text = maxExp.ToString();
                        brpResultUnlockMaxExpTxt.text = maxExp.ToString();
                    }

                    isEndAnim = true;
                });
                // The coroutine resumes only after the callback has set the flag. The fresh
                // sequence then receives the next pass or the closing steps.
                yield return new WaitUntil(() => isEndAnim);
                brpSeq = DOTween.Sequence();
            }

            // characterExp already includes this battle's score, because SlotDataSave ran before
            // the sequence. Below the GetNeedLevelUpExp(5) cap, the leftover allScore is drawn as
            // a partial bar on the new level and counted up from 0.
            if (SingletonPass<GameDataManager>.instance.slotsaveData.characterExp[characterID] <
                SingletonPass<GameDataManager>.instance.GetNeedLevelUpExp(5))
            {
                brpSeq.Append(brpResultUnlockFillImg.DOFillAmount(((float)allScore / (float)maxExp), 1f));
                brpSeq.Join(brpResultUnlockExpTxt.DOCounter(0, allScore, 1f));
            }
        }
        else
        {
            // Without a level-up, the bar moves from its saved position to (currentExp + allScore)
            // / maxExp. For example, 30 + 20 over 100 ends at 0.5.
            if (SingletonPass<GameDataManager>.instance.slotsaveData.characterExp[characterID] <
                SingletonPass<GameDataManager>.instance.GetNeedLevelUpExp(5))
            {
                brpSeq.Append(brpResultUnlockFillImg.DOFillAmount(((currentExp + (float)allScore) / (float)maxExp),
                    1f));
                brpSeq.Join(brpResultUnlockExpTxt.DOCounter((int)currentExp, (int)(currentExp + (float)allScore),
                    1f));
            }
            else
            {
                // A character at the cap gets a full bar with no animation, showing the last
                // LevelNeedExp entry as both values.
                maxExp =
                    SingletonPass<GameDataManager>.instance.LevelNeedExp[
                        SingletonPass<GameDataManager>.instance.LevelNeedExp.Count - 1];
                currentExp = maxExp;
                brpResultUnlockFillImg.fillAmount = 1f;
                brpResultUnlockExpTxt.text = maxExp.ToString();
                brpResultUnlockMaxExpTxt.text = maxExp.ToString();
            }
        }

        // When there is any reward to show, only the confirm button appears, and the
        // character-select and replay buttons wait for ShowNextUnlockPanel. Otherwise those two
        // slide straight in, from x -500 and 500 to -29 and 29.
        if (isNewDeck || isNewRelic || isNewCharacter)
        {
            brpSeq.Append(brpResultConfirmBtn.GetComponent<RectTransform>().DOAnchorPosY(120f, 0.5f)
                .SetEase(Ease.OutIn));
            brpSeq.Join(brpResultConfirmCG.DOFade(1f, 0.5f));
        }
        else
        {
            brpSeq.Append(brpResultSelectCharacterBtn.GetComponent<RectTransform>().DOAnchorPosX(-29f, 0.5f)
                .SetEase(Ease.OutIn));
            brpSeq.Join(brpResultReplayBtn.GetComponent<RectTransform>().DOAnchorPosX(29f, 0.5f).SetEase(Ease.OutIn));
        }

        // Joined to the button step. On a clear, brpDemoClearPanel or brpEAClearPanel (chosen by
        // IsDemo) opens with its sound as the buttons arrive.
        brpSeq.JoinCallback(() =>
        {
            if (brpType == eResultType.Clear)
            {
                if (SingletonPass<GameDataManager>.instance.IsDemo)
                {
                    brpDemoClearPanel.SetActive(true);
                }
                else
                {
                    brpEAClearPanel.SetActive(true);
                }

                AudioController.PlaySound(brpResultDemoSnd, 1f, 0f, 1f);
            }
        });
    }

    /// <summary>
    /// Returns every animated widget to its starting alpha, position and scale so the sequence
    /// always plays from the same state. It then scores the battle through
    /// SetBattleResultFailPanel.
    /// </summary>
    private void InitBattleResultPanel()
    {
        brpResultAuraImg[0].enabled = false;
        brpResultAuraImg[1].enabled = false;
        brpResultFailEff.Stop();
        brpResultClearEff.Stop();

        //결과팝업
        brpResultBgImg.sprite = brpResultBgSprites[(int)brpType];
        // Both sprite arrays are indexed by the integer value of brpType, so each needs an entry
        // for every value that brpType can take.
        brpResultAllScoreBgImg.sprite = brpResultAllScoreBgSprites[(int)brpType];

        string txt = "";
        // Only Fail and Clear are handled. Any other value leaves the previous text and character
        // sprite in place and enables neither aura.
        switch (brpType)
        {
            case eResultType.Fail:
                txt = LocalizationManager.GetTranslation("CommonUI/Result_Failed");
                brpResultTxt.text = txt;
                brpResultCharacterImg.sprite = SingletonPass<GameDataManager>.instance.CurrentCharacterSO.Graphics
                    .GetSprite("Die");
                brpResultCharacterImg.SetNativeSize();
                brpResultAuraImg[0].enabled = true;
                break;
            case eResultType.Clear:
                txt = LocalizationManager.GetTranslation("CommonUI/Result_Successful");
                brpResultTxt.text = txt;
                brpResultCharacterImg.sprite = SingletonPass<GameDataManager>.instance.CurrentCharacterSO.Graphics
                    .GetSprite("Clear");
                brpResultCharacterImg.SetNativeSize();
                brpResultAuraImg[1].enabled = true;
                break;
        }

        // UI 초기화
        SetAlpha(brpResultBgImg, 0f);
        SetAlpha(brpResultTxt, 0f);
        brpResultTxt.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -203f);

        SetAlpha(brpResultAuraImg[0], 0f);
        brpResultAuraImg[0].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-561f, 0f);

        SetAlpha(brpResultAuraImg[1], 0f);
        brpResultAuraImg[1].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-549f, 175f);

        SetAlpha(brpResultCharacterImg, 0f);
        brpResultCharacterImg.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-526f, -280f);

        brpResultUnlockPanel.alpha = 0f;
        brpResultUnlockPanel.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-580f, -280f);
        brpResultUnlockFillImg.fillAmount = 0f;
        brpResultUnlockExpTxt.text = 0.ToString();
        brpResultUnlockMaxExpTxt.text = 0.ToString();
        brpResultLockIconObj.alpha = 1f;
        brpResultLockIconObj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        brpResultUnlockIconObj.alpha = 0f;
        brpResultUnlockIconObj.transform.localScale = Vector3.zero;

        brpResultAllScorePanel.alpha = 0f;
        brpResultAllScorePanel.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -250f);
        brpResultAllScoreValTxt.text = 0.ToString();

        // The two buttons start off to the sides and the confirm button starts lower, at y 19. The
        // sequence or ShowNextUnlockPanel moves them in.
        brpResultSelectCharacterBtn.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-500f, 120f);
        brpResultReplayBtn.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(500f, 120f);
        brpResultConfirmCG.alpha = 0f;
        brpResultConfirmBtn.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 19f);

        //점수판
        SetBattleResultFailPanel();
    }

    #endregion

    #region NewDeckPanel

    /// <summary>
    /// Spawns one row per unlocked scroll under the list panel, styled by the visual looked up from
    /// its rarity. Rows are added to brpNDListItems and stay in the hierarchy.
    /// </summary>
    private void InitBattleResultNewDeckPanel()
    {
        for (int i = 0; i < unlockDeck.Count; i++)
        {
            UIBRPNDListItem item = Instantiate(brpNDListItemPrefab, brpNDListPanel.transform);
            ScrollVisualSO visualSO = scrollVisual.GetVisualSO(unlockDeck[i].Rarity);
            item.SetBRPNDListItem(unlockDeck[i], visualSO);
            item.gameObject.SetActive(true);
            brpNDListItems.Add(item);
        }
    }

    #endregion

    #region NewRelicPanel

    /// <summary>
    /// Spawns one row per unlocked relic under its list panel, with no rarity visual, and keeps it
    /// in brpNRListItems.
    /// </summary>
    private void InitBattleResultNewRelicPanel()
    {
        for (int i = 0; i < unlockRelic.Count; i++)
        {
            UIBRPNRListItem item = Instantiate(brpNRListItemPrefab, brpNRListPanel.transform);
            item.SetBRPNRListItem(unlockRelic[i]);
            item.gameObject.SetActive(true);
            brpNRListItems.Add(item);
        }
    }

    #endregion

    #region NewCharacterPanel

    /// <summary>
    /// An ID of 0 from UnlockCharacterCheck means no character was unlocked. Any other value
    /// indexes CharacterSOs and raises isNewCharacter, so the confirm flow queues the character
    /// panel.
    /// </summary>
    private void InitBattleResultNewCharacterPanel()
    {
        if (unlockCharacterID != 0)
        {
            isNewCharacter = true;
            brpNCPanel.SetBRPNCPanel((SingletonPass<GameDataManager>.instance.CharacterSOs[unlockCharacterID]));
        }
    }

    #endregion

    #region ResultFailPanel

    /// <summary>
    /// Finds the level the saved exp sits in, scores each quest, and counts the levels the score
    /// will cross, collecting each crossed level's rewards. The code treats GetNeedLevelUpExp(i) as
    /// the total exp at which level i begins, and LevelNeedExp[i] as the width of level i.
    /// </summary>
    public void SetBattleResultFailPanel()
    {
        // The first threshold above the saved exp gives the level. Example: with
        // GetNeedLevelUpExp(1) at 100, GetNeedLevelUpExp(2) at 250 and 130 saved, the loop stops
        // at i 1 with currentExp 30 and maxExp LevelNeedExp[1]. If no threshold is above the saved
        // exp, nothing here is set and the labels keep their zeros.
        for (int i = 0; i < SingletonPass<GameDataManager>.instance.LevelNeedExp.Count; i++)
        {
            if (SingletonPass<GameDataManager>.instance.slotsaveData.GetCurrentCharacterExp() <
                SingletonPass<GameDataManager>.instance.GetNeedLevelUpExp(i + 1))
            {
                currentExp = SingletonPass<GameDataManager>.instance.slotsaveData.GetCurrentCharacterExp() -
                             SingletonPass<GameDataManager>.instance.GetNeedLevelUpExp(i);
                maxExp = SingletonPass<GameDataManager>.instance.LevelNeedExp[i];
                currentLevel = i;
                brpResultUnlockExpTxt.text = currentExp.ToString();
                brpResultUnlockMaxExpTxt.text = maxExp.ToString();
                brpResultUnlockFillImg.fillAmount = currentExp / maxExp;
                break;
            }
        }

        // Reset before scoring so a repeated showing starts from zero.
        allScore = 0;
        levelUpCount = 0;

        // One row per quest; SetBRPScoreListItem returns that quest's score. Rows with a non-zero
        // score are kept hidden in brpScoreListItems for the staggered reveal. Zero-score rows
        // also stay hidden but are not tracked.
        for (int i = 0; i < SingletonPass<GameDataManager>.instance.QuestSOList.Count; i++)
        {
            Transform panelTransform = brpResultScoreListPanel.transform;
            UIBRPScoreListItem uiBRPSLItem = Instantiate(brpScoreListItemPrefab, panelTransform);
            int score = 0;
            score += uiBRPSLItem.SetBRPScoreListItem(i, brpType);

            if (score != 0)
            {
                allScore += score;
                uiBRPSLItem.gameObject.SetActive(false);
                brpScoreListItems.Add(uiBRPSLItem);
            }
            else
            {
                uiBRPSLItem.gameObject.SetActive(false);
            }
        }

        //레벨업 여부
        if (SingletonPass<GameDataManager>.instance.slotsaveData.GetCurrentCharacterExp() ==
            SingletonPass<GameDataManager>.instance.GetNeedLevelUpExp(5))
        {
            // A character already at the cap gets no level-ups and no rewards, so levelUpCount
            // stays 0.
            return;
        }

        // Each threshold from the current level upward that saved exp plus allScore reaches counts
        // as one level-up. Example: 130 saved plus 150 scored is 280, which passes a level-2
        // threshold of 250. If level 3 starts higher, levelUpCount is 1 and only level 2's relics
        // are added.
        for (int i = currentLevel; i < SingletonPass<GameDataManager>.instance.LevelNeedExp.Count; i++)
        {
            if (SingletonPass<GameDataManager>.instance.slotsaveData.GetCurrentCharacterExp() + allScore >=
                SingletonPass<GameDataManager>.instance.GetNeedLevelUpExp(i + 1))
            {
                levelUpCount++;
                // Levels 1, 3 and 5 add scrolls, and levels 2 and 4 add relics. Crossing any other
                // level counts as a level-up but adds no reward.
                switch (i + 1)
                {
                    case 1:
                        isNewDeck = true;
                        foreach (ScrollSO level1Reward in SingletonPass<GameDataManager>.instance.CurrentCharacterSO
                                     .Level1Reward)
                        {
                            unlockDeck.Add(level1Reward);
                        }

                        break;
                    case 2:
                        isNewRelic = true;
                        foreach (RelicSO level2Reward in SingletonPass<GameDataManager>.instance.CurrentCharacterSO
                                     .Level2Reward)
                        {
                            unlockRelic.Add(level2Reward);
                        }

                        break;
                    case 3:
                        isNewDeck = true;
                        foreach (ScrollSO level3Reward in SingletonPass<GameDataManager>.instance.CurrentCharacterSO
                                     .Level3Reward)
                        {
                            unlockDeck.Add(level3Reward);
                        }

                        break;
                    case 4:
                        isNewRelic = true;
                        foreach (RelicSO level4Reward in SingletonPass<GameDataManager>.instance.CurrentCharacterSO
                                     .Level4Reward)
                        {
                            unlockRelic.Add(level4Reward);
                        }

                        break;
                    case 5:
                        isNewDeck = true;
                        foreach (ScrollSO level5Reward in SingletonPass<GameDataManager>.instance.CurrentCharacterSO
                                     .Level5Reward)
                        {
                            unlockDeck.Add(level5Reward);
                        }

                        break;
                }
            }
        }
    }

    #endregion

    #region Others

    /// <summary>
    /// Changes only the alpha of an Image or a Text. Any other component is left untouched.
    /// </summary>
    public void SetAlpha(Component uiComponent, float alpha)
    {
        if (uiComponent is Image image)
        {
            Color color = image.color;
            color.a = alpha;
            image.color = color;
        }
        else if (uiComponent is Text text)
        {
            Color color = text.color;
            color.a = alpha;
            text.color = color;
        }
    }

    #region 공용

    /// <summary>
    /// Panels are queued in a fixed order: scrolls, then relics, then character. The queue is
    /// cleared first so a second press does not repeat them.
    /// </summary>
    private void OnClickConfirm()
    {
        unlockPanelQueue.Clear();

        if (isNewDeck)
        {
            unlockPanelQueue.Enqueue(brpNewDeckPanel);
        }

        if (isNewRelic)
        {
            unlockPanelQueue.Enqueue(brpNewRelicPanel);
        }

        if (isNewCharacter)
        {
            unlockPanelQueue.Enqueue(brpNewCharacterPanel);
        }

        ShowNextUnlockPanel();
    }

    /// <summary>
    /// Hides the reward panel now open, if any, and moves to the next one in the queue.
    /// </summary>
    public void OnClickUnlockPanelConfirm()
    {
        if (currentUnlockPanel != null)
        {
            currentUnlockPanel.SetActive(false);
        }

        ShowNextUnlockPanel();
    }

    /// <summary>
    /// When the queue is empty, the confirm button is hidden and the character-select and replay
    /// buttons slide in on a fresh sequence. This is the same motion the result sequence uses when
    /// there are no rewards. brpSeq is killed first so nothing left of the result sequence keeps
    /// running.
    /// </summary>
    private void ShowNextUnlockPanel()
    {
        if (unlockPanelQueue.Count == 0)
        {
            currentUnlockPanel = null;
            brpSeq.Kill();
            brpSeq = DOTween.Sequence();
            brpResultConfirmBtn.gameObject.SetActive(false);
            brpSeq.Append(brpResultSelectCharacterBtn.GetComponent<RectTransform>().DOAnchorPosX(-29f, 0.5f)
                .SetEase(Ease.OutIn));
            brpSeq.Join(brpResultReplayBtn.GetComponent<RectTransform>().DOAnchorPosX(29f, 0.5f).SetEase(Ease.OutIn));
            return;
        }

        currentUnlockPanel = unlockPanelQueue.Dequeue();
        currentUnlockPanel.SetActive(true);

        // The character panel opens silently, while scroll and relic panels play the reward sound.
        if (currentUnlockPanel != brpNewCharacterPanel)
        {
            AudioController.PlaySound(brpResultDemoSnd, 1f, 0f, 1f);
        }
    }

    #endregion

    #endregion

    #region Click

    /// <summary>
    /// Adds allScore to the selected character's saved exp, clamped to GetNeedLevelUpExp(5). It
    /// raises clearLevel only on a clear at a higher level than the one stored, then ends the
    /// progress and writes the slot. It must run after scoring, since allScore is 0 before that.
    /// </summary>
    private void SlotDataSave()
    {
        SingletonPass<GameDataManager>.instance.slotsaveData.characterExp[
            SingletonPass<GameDataManager>.instance.stageProgressData.selectCharacter] += allScore;

        // Example: with a cap of 1000, 950 saved and an allScore of 120, the sum 1070 is stored as
        // 1000.
        if (SingletonPass<GameDataManager>.instance.slotsaveData.characterExp[
                SingletonPass<GameDataManager>.instance.stageProgressData.selectCharacter] >
            SingletonPass<GameDataManager>.instance.GetNeedLevelUpExp(5))
        {
            SingletonPass<GameDataManager>.instance.slotsaveData.characterExp[
                    SingletonPass<GameDataManager>.instance.stageProgressData.selectCharacter] =
                SingletonPass<GameDataManager>.instance.GetNeedLevelUpExp(5);
        }

        if (brpType == eResultType.Clear && SingletonPass<GameDataManager>.instance.slotsaveData.clearLevel[
                SingletonPass<GameDataManager>.instance.stageProgressData.selectCharacter] <
            SingletonPass<GameDataManager>.instance.stageProgressData.selectLevel)
        {
            SingletonPass<GameDataManager>.instance.slotsaveData.clearLevel[
                    SingletonPass<GameDataManager>.instance.stageProgressData.selectCharacter] =
                SingletonPass<GameDataManager>.instance.stageProgressData.selectLevel;
        }
        
        // Read by InitBattleResultNewCharacterPanel, which runs right after this method.
        unlockCharacterID = SingletonPass<GameDataManager>.instance.slotsaveData.UnlockCharacterCheck(brpType);
        SingletonPass<GameDataManager>.instance.mapDataSave.preClearCheck = true;
        // Cached before ProgressEnd so the sequence and OnClickReplay use these values rather than
        // reading stageProgressData afterwards.
        characterID = SingletonPass<GameDataManager>.instance.stageProgressData.selectCharacter;
        abyssLevel = SingletonPass<GameDataManager>.instance.stageProgressData.selectLevel;
        SingletonPass<GameDataManager>.instance.ProgressEnd();
        SingletonPass<GameDataManager>.instance.SaveSlotData();
    }

    /// <summary>
    /// Clears relics if a manager is assigned, ends the progress, and sets returnTitleType so the
    /// title scene is asked to open character selection.
    /// </summary>
    private void OnClickSelectCharacter()
    {
        if (relicMgr != null)
        {
            relicMgr.ClearAllRelics();
        }
        
        SingletonPass<GameDataManager>.instance.ProgressEnd();
        SingletonPass<GameDataManager>.instance.returnTitleType = eReturnTitleType.Character;
        FadeSceneManager.Instance.LoadSceneWithFade("00_Title");
    }

    /// <summary>
    /// Restarts the same character at the same level, using the values cached in SlotDataSave.
    /// </summary>
    private void OnClickReplay()
    {
        if (relicMgr != null)
        {
            relicMgr.ClearAllRelics();
        }
        
        SingletonPass<GameDataManager>.instance.ProgressRestart(characterID, abyssLevel);
        FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
    }

    #endregion

    #region SCAL

    public void URLBtn(string url)
    {
        Application.OpenURL(url);
    }

    #endregion

    #region STOVE

    private void ActiveStovePanel()
    {
        CollectedItemPanel.SetActive(true);
    }

    #endregion

    #region Result

    [Header("결과 패널")]
    [SerializeField]
    private GameObject brpResultPanel;

    [SerializeField] private GameObject brpNewDeckPanel;
    [SerializeField] private GameObject brpNewRelicPanel;
    [SerializeField] private GameObject brpNewCharacterPanel;
    [SerializeField] private GameObject brpDemoClearPanel;
    [SerializeField] private GameObject brpEAClearPanel;
    [SerializeField]
    private eResultType brpType;
    
    /// <summary>
    /// Reward panels waiting to be shown. OnClickConfirm fills it, and ShowNextUnlockPanel removes
    /// one panel per confirm.
    /// </summary>
    [SerializeField]
    private Queue<GameObject> unlockPanelQueue = new Queue<GameObject>();
    /// <summary>
    /// The reward panel on screen. It is null before the first panel and after the last.
    /// </summary>
    private GameObject currentUnlockPanel;
    /// <summary>
    /// Raised while scoring (scrolls and relics) or by the character-panel setup. These flags
    /// choose between the confirm-button path and the direct-buttons path.
    /// </summary>
    [SerializeField] private bool isNewRelic = false;
    [SerializeField] private bool isNewDeck = false;
    [SerializeField] private bool isNewCharacter = false;

    [Header("실패 패널")]
    [SerializeField]
    private Image brpResultBgImg;

    [SerializeField]
    private Sprite[] brpResultBgSprites;
    [SerializeField]
    private Text brpResultTxt;
    [SerializeField]
    private ParticleSystem brpResultFailEff;
    /// <summary>
    /// Index 0 is the failure aura and index 1 is the clear aura.
    /// </summary>
    [SerializeField]
    private Image[] brpResultAuraImg;
    [SerializeField]
    private Image brpResultCharacterImg;
    [SerializeField]
    private ParticleSystem brpResultClearEff;

    [Header("캐릭터 해금")]
    [SerializeField]
    private CanvasGroup brpResultUnlockPanel;

    [SerializeField]
    private Image brpResultUnlockFillImg;
    [SerializeField]
    private Text brpResultUnlockExpTxt;
    [SerializeField]
    private Text brpResultUnlockMaxExpTxt;
    [SerializeField]
    private CanvasGroup brpResultLockIconObj;
    [SerializeField]
    private CanvasGroup brpResultUnlockIconObj;

    [Header("점수")]
    [SerializeField]
    private GameObject brpResultScoreListPanel;

    [SerializeField] private UIBRPScoreListItem brpScoreListItemPrefab;

    /// <summary>
    /// Holds only rows with a non-zero score, which the sequence activates with staggered delays.
    /// </summary>
    [SerializeField] private List<UIBRPScoreListItem> brpScoreListItems = new List<UIBRPScoreListItem>();

    [Header("총 점수")]
    [SerializeField]
    private CanvasGroup brpResultAllScorePanel;

    [SerializeField]
    private Image brpResultAllScoreBgImg;

    [SerializeField]
    private Sprite[] brpResultAllScoreBgSprites;
    [SerializeField]
    private Text brpResultAllScoreValTxt;

    [Header("버튼")]
    [SerializeField]
    private Button brpResultSelectCharacterBtn;

    [SerializeField]
    private Button brpResultReplayBtn;

    [SerializeField]
    private Button brpResultConfirmBtn;

    [SerializeField]
    private CanvasGroup brpResultConfirmCG;

    [Header("새로운 부적")]
    [SerializeField]
    private UIScrollVisual scrollVisual;

    [SerializeField]
    private GameObject brpNDListPanel;

    [SerializeField] 
    private UIBRPNDListItem brpNDListItemPrefab;

    [SerializeField]
    private List<UIBRPNDListItem> brpNDListItems = new List<UIBRPNDListItem>();
    [SerializeField]
    private Button brpNDConfirmBtn;


    [Header("새로운 유물")]
    [SerializeField]
    private GameObject brpNRListPanel;

    [SerializeField]
    private UIBRPNRListItem brpNRListItemPrefab;

    [SerializeField]
    private List<UIBRPNRListItem> brpNRListItems = new List<UIBRPNRListItem>();
    [SerializeField]
    private Button brpNRConfirmBtn;

    [Header("새로운 캐릭터")]
    [SerializeField]
    private UIBRPNCPanel brpNCPanel;
    [SerializeField]
    private Button brpNCConfirmBtn;


    [Header("결과 사운드")]
    [SerializeField]
    private AudioClip brpResultFailSnd;

    [SerializeField]
    private AudioClip brpResultClearSnd;

    [SerializeField]
    private AudioClip brpResultDemoSnd;

    /// <summary>
    /// Rewards collected while counting level-ups, turned into rows by the new-scroll and new-relic
    /// panel setup.
    /// </summary>
    List<ScrollSO> unlockDeck = new List<ScrollSO>();
    List<RelicSO> unlockRelic = new List<RelicSO>();


    [Header("스토브 패널")]
    [SerializeField]
    private GameObject CollectedItemPanel;

    [Header("유물 관리자")]
    [SerializeField]
    private RelicManager relicMgr;

    private int characterID;
    private int abyssLevel;
    /// <summary>
    /// The bar's level and its position inside that level. Scoring sets them, and the level-up
    /// callbacks advance them.
    /// </summary>
    private int currentLevel;
    private float currentExp;
    private float maxExp;
    /// <summary>
    /// Number of level thresholds this battle's score crosses, which sets how many fill-and-unlock
    /// passes the sequence plays.
    /// </summary>
    private int levelUpCount = 0;

    /// <summary>
    /// 0 means no character was unlocked.
    /// </summary>
    private int unlockCharacterID;

    /// <summary>
    /// Total quest score. Each level-up callback lowers it by the exp spent filling a bar.
    /// </summary>
    private int allScore = 0;
    /// <summary>
    /// Shared by the result coroutine and ShowNextUnlockPanel, and each of them kills the old
    /// sequence before replacing it.
    /// </summary>
    private Sequence brpSeq;

    #endregion
}
