/*
 * Runs a cup-shuffle mini-game that awards one relic. On enable it draws three different relics,
 * weighted by the rarity odds the treasure room manager exposes, and puts the i-th relic in the
 * i-th item slot, so _selectRelicSOList stays parallel to _relicItemList by index. A coroutine
 * then lifts the three cups in turn, swaps item X positions twenty times with shrinking waits, and
 * only then enables the cup buttons. Clicking a cup raises it, and after one second the relic in
 * the item slot nearest that cup is granted and the result panel is opened.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SellGame : MonoBehaviour
{
    [SerializeField]
    private List<Button> _cupBtnList = new List<Button>();
    [SerializeField]
    private TreasureRoomManager _treasureManager;
    [SerializeField]
    private List<MiddleSelectItem> _relicItemList = new List<MiddleSelectItem>();
    [SerializeField]
    private ParticleSystem _fogParticle;

    /// <summary>
    /// Relics drawn this round; entry i is the relic shown by _relicItemList[i], which Cor_EndGame
    /// relies on when it maps a slot back to a relic.
    /// </summary>
    private List<RelicSO> _selectRelicSOList = new List<RelicSO>();

    private void OnEnable()
    {
        // Listeners are replaced on each enable, and relics drawn anew; buttons stay disabled until
        // the shuffle finishes so no cup can be picked mid-animation.
        foreach (Button btn in _cupBtnList)
        {
            btn.onClick.RemoveAllListeners();
        }
        _selectRelicSOList.Clear();
        _cupBtnList[0].onClick.AddListener(() => OnClickButton(0));
        _cupBtnList[0].enabled = false;
        _cupBtnList[1].onClick.AddListener(() => OnClickButton(1));
        _cupBtnList[1].enabled = false;
        _cupBtnList[2].onClick.AddListener(() => OnClickButton(2));
        _cupBtnList[2].enabled = false;

        // Loops until three distinct relics are chosen; a draw that lands on an empty rarity, or
        // repeats an earlier relic, adds nothing and is simply retried.
        while (_selectRelicSOList.Count < 3)
        {
            int ran = Random.Range(0, 100);
            List<RelicSO> rarityRelicList = new List<RelicSO>();

            // ran is 0 to 99 and the three weights act as cumulative thresholds: with weights 74,
            // 25, 1, values 0-73 pick Common, 74-98 Uncommon and 99 Rare.
            if (ran < _treasureManager.SelectRelicProbability[0])
            {
                rarityRelicList = _treasureManager.RelicList.FindAll(x => x.Rarity == eObjectRarity.Common);
            }
            else if (ran < _treasureManager.SelectRelicProbability[0] + _treasureManager.SelectRelicProbability[1])
            {
                rarityRelicList = _treasureManager.RelicList.FindAll(x => x.Rarity == eObjectRarity.Uncommon);
            }
            else
            {
                rarityRelicList = _treasureManager.RelicList.FindAll(x => x.Rarity == eObjectRarity.Rare);
            }
            if (rarityRelicList.Count != 0)
            {
                RelicSO relic = rarityRelicList[Random.Range(0, rarityRelicList.Count)];

                if (!_selectRelicSOList.Contains(relic))
                {
                    // Count taken before Add is the index of the next free slot, so slot and list
                    // positions stay aligned.
                    _relicItemList[_selectRelicSOList.Count].SetItem(relic, true);
                    _selectRelicSOList.Add(relic);
                }
            }
        }

        StartCoroutine(Cor_ShakeStart());
    }

    private IEnumerator Cor_ShakeStart()
    {
        yield return new WaitForSeconds(1);
        // Cups rise one after another, each 0.5 s move chained by OnComplete; the 1.8 s wait below
        // lets that 1.5 s chain finish before shuffling starts.
        _cupBtnList[0].transform.DOLocalMoveY(70, 0.5f).OnComplete(()=> 
        {
            _cupBtnList[1].transform.DOLocalMoveY(70, 0.5f).OnComplete(()=> 
            {
                _cupBtnList[2].transform.DOLocalMoveY(70, 0.5f);
            });
        });
        yield return new WaitForSeconds(1.8f);

        // Twenty swaps; the wait starts at 0.8 s and drops by 0.1 s after each swap while above
        // 0.2 s, so the shuffle speeds up, and once that floor is reached the fog is switched on.
        int count = 20;
        float speed = 0.8f;
        while (count > 0)
        {
            int ran = Random.Range(0, 3);
            // Each case swaps the two slots other than its own number, so every pair of the three
            // slots can be chosen.
            switch (ran)
            {
                case 0:
                    SwapPos(_relicItemList[1].transform, _relicItemList[2].transform, speed);
                    break;
                case 1:
                    SwapPos(_relicItemList[0].transform, _relicItemList[2].transform, speed);
                    break;
                case 2:
                    SwapPos(_relicItemList[0].transform, _relicItemList[1].transform, speed);
                    break;
            }
            // Waiting the full tween time keeps a new swap from starting before the previous one
            // has landed.
            yield return new WaitForSeconds(speed);
            if(speed > 0.2f)
            {
                speed -= 0.1f;
            }
            else if(!_fogParticle.gameObject.activeSelf)
            {
                _fogParticle.gameObject.SetActive(true);
            }
            count--;
        }
        foreach(Button btn in _cupBtnList)
        {
            btn.enabled = true;
        }
    }

    private void SwapPos(Transform obj1, Transform obj2, float time)
    {
        // pos1 and pos2 are the same transforms, not copies; both target X values are read while
        // the tweens are created, before either item has moved, so the two items trade places on X
        // only.
        var pos1 = obj1;
        var pos2 = obj2;
        obj1.DOMoveX(pos2.position.x, time);
        obj2.DOMoveX(pos1.position.x, time);
    }

    private void OnClickButton(int index)
    {
        // The cup rises over 1 s, which the 1 s wait in Cor_EndGame matches before the reward is
        // chosen.
        _cupBtnList[index].transform.DOLocalMoveY(320, 1);
        StartCoroutine(Cor_EndGame(index));
    }
    
    private IEnumerator Cor_EndGame(int index)
    {
        yield return new WaitForSeconds(1);
        // The shuffle moved the items: the relic given is the one whose item is now nearest the cup.
        float cupX = _cupBtnList[index].transform.position.x;
        index = _relicItemList.IndexOf(_relicItemList.OrderBy(item => Mathf.Abs(item.transform.position.x - cupX)).First());
        // index now counts item slots, not cups; because slot i holds _selectRelicSOList[i], the
        // same index picks the relic.
        _treasureManager.GetRelic(_selectRelicSOList[index]);
        _treasureManager.OpenResult(_selectRelicSOList[index]);
    }
}
