/*
 * Runs a cup-shuffle game for the treasure room. On enable it picks three relics and opens a turn
 * panel. When that panel's sequence completes, InitSellGame rebuilds three cups and three relic
 * dice, reveals the dice and moves the cups to their ready row. The start button triggers
 * PlaySellGame, which covers the dice, shuffles the cups for five to nine rounds and makes them
 * clickable. Clicking a cup calls SelectSellGame, which grants that cup's relic and opens the
 * result. One shared DOTween sequence, sgSeq, drives each stage and is killed before the next
 * stage rebuilds it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SellGameTemp : MonoBehaviour
{
    [SerializeField] private List<SellGameCupTemp> sgCupClones = new List<SellGameCupTemp>();
    [SerializeField] private List<SellGameDiceTemp> sgDiceClones = new List<SellGameDiceTemp>();
    //! 보물 NPC 데이터 가져오기 
    [SerializeField] private TreasureRoomManager treasureManager;
    /// <summary>
    /// Its completion event starts each round of the game.
    /// </summary>
    [SerializeField] private UIBattleTurnPanel uiTurnPanel;
    
    [Header("항아리")]
    [SerializeField] private SellGameCupTemp sgCupPrefab;
    [SerializeField] private RectTransform[] sgCupInitPos;
    [SerializeField] private RectTransform[] sgCupReadyPos;
    [SerializeField] private RectTransform[] sgCupMixPos;
    
    [Space(10)] [Header("주사위")]
    [SerializeField] private SellGameDiceTemp sgDicePrefab;
    [SerializeField] private Sprite[] sgDiceSprites;
    [SerializeField] private RectTransform[] sgDicePos;
    
    [Space(10)] [Header("이벤트")]
    [SerializeField] private Button sgStartBtn;
    
    [Header("사운드")]
    [SerializeField] private AudioClip sgCupMoveSnd;
    [SerializeField] private AudioClip sgDiceSpawnSnd;
    [SerializeField] private AudioClip sgCupCloseSnd;
    [SerializeField] private AudioClip sgCupMixSnd;
    [SerializeField] private AudioClip sgDiceSelectSnd;
    
    private Sequence sgSeq;
    /// <summary>
    /// Relics for the three dice; entry i goes to die i and so to cup i.
    /// </summary>
    private List<RelicSO> selectRelicSOList = new List<RelicSO>();
    private int middleSelectCount = 3;

    private void Awake()
    {
        // Subscribed once here, so each completed turn-panel sequence rebuilds the board.
        uiTurnPanel.onTurnSequenceComplete.AddListener(InitSellGame);
    }

    private void OnEnable()
    {
        // Relics are chosen before the panel opens, so they are ready when InitSellGame reads
        // them.
        SetRelicList();
        StartCoroutine(ShowTurnPanel());
    }
    
    private IEnumerator ShowTurnPanel()
    {
        var text = LocalizationManager.GetTranslation("CommonUI/TurnPanel_Title_Treasure_Trickery");
        uiTurnPanel.SetBattleTurnText(text);

        // 패널 생성 연출 대기
        yield return new WaitForSeconds(0.3f);
        
        // The board is built only when this panel signals that its sequence is complete.
        uiTurnPanel.OpenTurnPanel();
    }

    private void InitSellGame()
    {
        // Listeners are cleared first so repeated rounds do not stack PlaySellGame calls. The
        // button stays disabled until the reveal finishes.
        sgStartBtn.onClick.RemoveAllListeners();
        sgStartBtn.onClick.AddListener(() => PlaySellGame());
        sgStartBtn.enabled = false;

        foreach (var oldCup in sgCupClones)
        {
            if (oldCup == null) continue;
            // Floating tweens are tagged with the cup name, so they are killed by that id before
            // the cup is destroyed.
            DOTween.Kill("CupFloat_" + oldCup.name);
            Destroy(oldCup.gameObject);
        }
        sgCupClones.Clear();
        foreach (var oldDice in sgDiceClones)
        {
            if (oldDice != null) Destroy(oldDice.gameObject);
        }
        sgDiceClones.Clear();

        // Three cups, so the init, ready and mix position arrays must each hold three entries.
        for (int i = 0; i < 3; i++)
        {
            // 컵 생성 및 초기 설정
            var newSGCup = Instantiate(sgCupPrefab, this.transform);
            newSGCup.GetComponent<RectTransform>().anchoredPosition = sgCupInitPos[i].anchoredPosition;
            newSGCup.GetComponent<RectTransform>().rotation = sgCupInitPos[i].rotation;
            newSGCup.GetComponent<RectTransform>().localScale = sgCupInitPos[i].localScale;
            // Clicking a cup routes back to SelectSellGame.
            newSGCup.onClickAction = SelectSellGame;
            newSGCup.SGCupBtn.enabled = false;
            newSGCup.name = $"SG_Cup_{i}";
            sgCupClones.Add(newSGCup);
        }
        
        for (int i = 0; i < 3; i++)
        {
            // 주사위 생성 및 초기 설정
            var newSGDice = Instantiate(sgDicePrefab, this.transform);
            newSGDice.GetComponent<RectTransform>().anchoredPosition = sgDicePos[i].anchoredPosition;
            // The sprite is chosen by the rarity's enum value, so sgDiceSprites must follow the
            // enum order. selectRelicSOList needs at least three entries, which SetRelicList pads
            // to.
            newSGDice.SetDice(sgDiceSprites[(int)selectRelicSOList[i].Rarity], selectRelicSOList[i]);
            // 컵에 유물 주사위 할당
            sgCupClones[i].SetCup(newSGDice);
            newSGDice.name = $"SG_Dice_{i}";
            sgDiceClones.Add(newSGDice);
        }
        
        sgSeq?.Kill();
        sgSeq = DOTween.Sequence();
        
        sgSeq.AppendInterval(0.3f);
        
        for (int i = 0; i < sgDiceClones.Count; i++)
        {
            // Copies the loop index so each callback targets its own die.
            int idx = i;
            // Dice pop in one after another, 0.3 s each, with a sound and effect starting
            // alongside each one.
            sgSeq.Append(sgDiceClones[idx].SGRelicImg.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
            sgSeq.JoinCallback(() =>
            {
                AudioController.PlaySound(sgDiceSpawnSnd, 1f, 0f, 1f);
                sgDiceClones[idx].SGDiceEff.Play();
            });
        }
        
        for (int i = 0; i < sgCupClones.Count; i++)
        {
            int idx = i;
            // Each cup in turn flies to its ready spot while spinning a full turn and scaling to
            // 1.
            sgSeq.Append(sgCupClones[idx].GetComponent<RectTransform>().DOAnchorPos(sgCupReadyPos[idx].anchoredPosition, 0.3f).SetEase(Ease.InOutBack));
            sgSeq.Join(sgCupClones[idx].GetComponent<RectTransform>().DORotate(new Vector3(0,0,360), 0.3f, RotateMode.FastBeyond360).SetEase(Ease.OutBack));
            sgSeq.Join(sgCupClones[idx].transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
            sgSeq.JoinCallback(() =>
            {
                AudioController.PlaySound(sgCupMoveSnd, 1f, 0f, 1f);
            });
        }
        
        sgSeq.AppendCallback(() =>
        {
            // 항아리 선택을 위해 버튼 활성화
            sgStartBtn.enabled = true;

            foreach (var cup in sgCupClones)
            {
                var rt = cup.GetComponent<RectTransform>();
                var y = rt.anchoredPosition.y;
                // Each cup bobs 10 units up and back each second without end. The id lets later
                // stages stop it.
                DOTweenModuleUI.DOAnchorPosY(rt, y + 10f, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetId("CupFloat_" + cup.name);
            }

            // Sibling order sets UI draw order. The button is inserted just before the first die's
            // index, so the dice draw over it.
            int startBtnIdx = sgDiceClones[0].transform.GetSiblingIndex();
            sgStartBtn.transform.SetSiblingIndex(startBtnIdx - 1);
        });
    }

    private void PlaySellGame()
    {
        for (int i = 0; i < sgCupClones.Count; i++)
        {
            var cup = sgCupClones[i];
            // Stops the bobbing so the mix tweens control the cup positions, and raises each cup
            // to the top of the draw order so it covers its die.
            DOTween.Kill("CupFloat_" + cup.name);
            cup.transform.SetAsLastSibling();
        }
        
        sgSeq?.Kill();
        sgSeq = DOTween.Sequence();
        
        // 항아리 선택 & 사라짐 방지를 위해 버튼 비활성화
        sgStartBtn.gameObject.SetActive(false);

        for (int i = 0; i < sgCupClones.Count; i++)
        {
            int idx = i;
            // Each cup drops onto its mix position in turn. The close sound and effect play as
            // each one lands.
            sgSeq.Append(sgCupClones[idx].GetComponent<RectTransform>().DOAnchorPos(sgCupMixPos[idx].anchoredPosition, 0.3f).SetEase(Ease.OutBack)
                .OnComplete(() =>
                {
                    AudioController.PlaySound(sgCupCloseSnd, 1f, 0f, 1f);
                    sgCupClones[idx].SGCupEnterEff.Play();
                }));
        }

        sgSeq.AppendCallback(() =>
        {
            foreach (var dice in sgDiceClones)
            {
                // Dice are hidden once all cups are down, so nothing shows during the shuffle.
                dice.SGRelicImg.transform.localScale = Vector2.zero;
            }

            foreach (var cup in sgCupClones)
            {
                cup.MixCup();
            }
        });

        // Integer Random.Range excludes the maximum, giving 5 to 9 rounds.
        int mixCount = Random.Range(5, 10);
        float mixDuration = 0.5f;
        float endSpeed = 0.2f;
        float offset = 40f;
        
        List<Vector2> orignPos = new List<Vector2>() {sgCupMixPos[0].anchoredPosition, sgCupMixPos[1].anchoredPosition, sgCupMixPos[2].anchoredPosition};
        // Tracks where each cup sits after the previous round, so each arc starts from that
        // position.
        List<Vector2> cupCurPos = new List<Vector2>(orignPos);
        List<RectTransform> cupRect = new List<RectTransform>();
        foreach (var cup in sgCupClones)
        {
            cupRect.Add(cup.GetComponent<RectTransform>());
        }

        for (int i = 0; i < mixCount; i++)
        {
            // Round durations ease from 0.5 s to 0.2 s. With 5 rounds, t steps through 0, 0.25,
            // 0.5, 0.75 and 1, giving 0.5, 0.425, 0.35, 0.275 and 0.2. mixCount is at least 5, so
            // the divisor is never zero.
            float t = i / (float)(mixCount - 1);
            float curDuration = Mathf.Lerp(mixDuration, endSpeed, t);
            
            List<Vector2> shuffledPositions = new List<Vector2>(orignPos);
            // A Fisher–Yates shuffle over the three slots gives each cup a distinct slot every
            // round; a cup may keep its slot.
            for (int j = 0; j < 3; j++)
            {
                int randomIndex = Random.Range(j, 3);
                // 위치 값 교환
                (shuffledPositions[j], shuffledPositions[randomIndex]) = 
                    (shuffledPositions[randomIndex], shuffledPositions[j]);
            }

            for (int j = 0; j < cupRect.Count; j++)
            {
                var currentPos = cupCurPos[j];
                var nextPos = shuffledPositions[j];
                cupCurPos[j] = nextPos;
                
                // Arcs bulge 40 units up on even rounds and down on odd ones.
                float side = (i % 2 == 0) ? 1f : -1f;
                var midPos = Vector2.Lerp(currentPos, nextPos, 0.5f);
                midPos.y += side * offset;
                
                // 가지런해 질 때 이징 느리게
                sgSeq.Join(cupRect[j].DOAnchorPos(midPos, curDuration * 0.5f)
                    .SetEase(Ease.OutSine));
                // The second half is delayed by the first half's length, so the cup passes through
                // midPos and then settles in its new slot.
                sgSeq.Join(cupRect[j].DOAnchorPos(nextPos, curDuration * 0.5f)
                    .SetEase(Ease.InSine).SetDelay(curDuration * 0.5f));
                sgSeq.JoinCallback(() =>
                {
                    AudioController.PlaySound(sgCupMixSnd, 0.9f);
                });
            }
        }
        
        sgSeq.AppendInterval(0.5f);
        
        // After a 0.5 s pause the cups open for clicks. Each die is moved under its cup's final x
        // on the dice row and shown again.
        sgSeq.AppendCallback(() =>
        {
            foreach (var cup in sgCupClones)
            {
                cup.FinishCup();
                cup.SGCupBtn.enabled = true;
                cup.isFinish = true;
                var cupDice = cup.SGCupDiceDataTemp;
                if (cupDice != null)
                {
                    var diceRect = cupDice.GetComponent<RectTransform>();
                    RectTransform cupRt = cup.GetComponent<RectTransform>();
                    diceRect.anchoredPosition = new Vector2(cupRt.anchoredPosition.x, sgDicePos[0].anchoredPosition.y);
                    cupDice.SGRelicImg.transform.localScale = Vector2.one;
                }
            }
        });
    }

    private void SelectSellGame(SellGameCupTemp selectedCup)
    {
        sgSeq?.Kill();
        sgSeq = DOTween.Sequence();

        // Locks every cup so only one choice counts, and clears the finished flag and shadow on
        // all of them.
        foreach (var cup in sgCupClones)
        {
            cup.SGCupBtn.enabled = false;
            cup.isFinish = false;
            cup.SGCupEff.shadowFade = 0f;
        }
        
        var rt = selectedCup.GetComponent<RectTransform>();
        Vector2 xPos = rt.anchoredPosition;
        float yPos = sgCupReadyPos[0].anchoredPosition.y;

        // The relic is granted at once, before the lift animation and the result screen.
        treasureManager.GetRelic(selectedCup.SGCupDiceDataTemp.SelectRelicSO);
        
        var cupPos = new Vector2(xPos.x, yPos);
        // Lifts the chosen cup back to the ready row at its current x.
        sgSeq.Append(rt.DOAnchorPos(cupPos, 0.3f).SetEase(Ease.OutBack));
        sgSeq.AppendCallback(() =>
        {
            AudioController.PlaySound(sgDiceSelectSnd);
            var dice = selectedCup.SGCupDiceDataTemp;
            if (dice != null)
            {
                dice.SelectDice();
            }
            
            // Cor_OpenResult waits 1 s so the die's select animation shows before the result
            // opens.
            StartCoroutine(Cor_OpenResult(dice.SelectRelicSO));
            Debug.Log("항아리 선택 완료: " + selectedCup.name);
        });
    }
    
    IEnumerator Cor_OpenResult(RelicSO so)
    {
        yield return new WaitForSeconds(1f);
        treasureManager.OpenResult(so);
    }
    
    private void SetRelicList()
    {
        // Limits the distinct draws to three, or fewer if the manager holds fewer relics.
        middleSelectCount = treasureManager.RelicList.Count > 3 ? 3 : treasureManager.RelicList.Count;
        while (selectRelicSOList.Count < middleSelectCount)
        {
            // Called before every roll, so the weights are refreshed between picks.
            treasureManager.RarityProbabilityRedistribution();
            
            int randNum = Random.Range(0, 100);
            RelicSO so;
            if (randNum < treasureManager.SelectRelicProbability[0])
            {
                so = treasureManager.CommonList[Random.Range(0, treasureManager.CommonList.Count)];
                // Drawn relics are removed from their rarity pool so they cannot be drawn again.
                treasureManager.CommonList.Remove(so);
            }
            else if (randNum < treasureManager.SelectRelicProbability[0] + treasureManager.SelectRelicProbability[1])
            {
                so = treasureManager.UncommonList[Random.Range(0, treasureManager.UncommonList.Count)];
                treasureManager.UncommonList.Remove(so);
            }
            else
            {
                so = treasureManager.RareList[Random.Range(0, treasureManager.RareList.Count)];
                treasureManager.RareList.Remove(so);
            }
            
            if (so != null && !selectRelicSOList.Contains(so))
            {
                selectRelicSOList.Add(so);
            }
        }
        
        // Pads the list to three by repeating random picks. With two relics, the third die repeats
        // one of them.
        if (selectRelicSOList.Count < 3)
        {
            while (selectRelicSOList.Count < 3)
            {
                selectRelicSOList.Add(selectRelicSOList[Random.Range(0, selectRelicSOList.Count)]);   
            }
        }
    }
}
