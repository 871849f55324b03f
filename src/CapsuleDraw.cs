/*
 * Fills a capsule machine with eight distinct relics, each rolled by rarity weight, when the
 * object is enabled, and shows one relic on each capsule. Holding the mouse turns a dial and
 * jostles the capsules. When the dial's angle falls under five degrees, one of the eight relics is
 * picked at random and granted through the treasure manager. The result opens after the chosen
 * capsule finishes scaling up.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class CapsuleDraw : MonoBehaviour
{
    [SerializeField] private TreasureRoomManager _treasureManager;
    [SerializeField] private List<MiddleSelectItem> _relicCapsuleItem = new List<MiddleSelectItem>();
    [SerializeField] private Transform _spinTrans;
    [SerializeField] private MiddleSelectItem _selectCapsule;

    private List<RelicSO> _middleSelectRelicList = new List<RelicSO>();
    private List<RelicSO> _selectRarity = new List<RelicSO>();
    private RelicSO _selectRelic;
    
    private void OnEnable()
    {
        // The loop ends only once eight distinct relics are held. A roll that hits an empty rarity
        // pool, or a relic already held, adds nothing.
        while (_middleSelectRelicList.Count < 8)
        {
            // The 0–99 roll is checked against cumulative weights. With weights 60 and 30, rolls
            // 0–59 pick Common, 60–89 pick Uncommon and 90–99 pick Rare.
            int ran = UnityEngine.Random.Range(0, 100);
            if (ran < _treasureManager.SelectRelicProbability[0])
            {
                _selectRarity = _treasureManager.RelicList.FindAll(x => x.Rarity == eObjectRarity.Common);
                if (_selectRarity.Count != 0)
                    _selectRelic = _selectRarity[UnityEngine.Random.Range(0, _selectRarity.Count)];
            }
            else if (ran < _treasureManager.SelectRelicProbability[0] + _treasureManager.SelectRelicProbability[1])
            {
                _selectRarity = _treasureManager.RelicList.FindAll(x => x.Rarity == eObjectRarity.Uncommon);
                if (_selectRarity.Count != 0)
                    _selectRelic = _selectRarity[UnityEngine.Random.Range(0, _selectRarity.Count)];
            }
            else
            {
                _selectRarity = _treasureManager.RelicList.FindAll(x => x.Rarity == eObjectRarity.Rare);
                if (_selectRarity.Count != 0)
                    _selectRelic = _selectRarity[UnityEngine.Random.Range(0, _selectRarity.Count)];
            }

            if (_selectRelic != null && !_middleSelectRelicList.Contains(_selectRelic))
            {
                _middleSelectRelicList.Add(_selectRelic);
            }
        }
        
        //캡슐 유물 설정
        for (int i = 0; i < _relicCapsuleItem.Count ; i++)
        {
            // Each capsule takes the relic at its own index, so there can be no more capsules than
            // the eight relics.
            _relicCapsuleItem[i].SetItem(_middleSelectRelicList[i]);
        }
    }

    private void Update()
    {
        // Below five degrees the dial counts as finished, so input is ignored and SelectRelic
        // cannot run twice.
        if (_spinTrans.localRotation.eulerAngles.z < 5)
            return;

        if (Input.GetMouseButton(0))
        {
            foreach (var capsule in _relicCapsuleItem)
            {
                // Each capsule has a one-in-ten chance per frame of an upward impulse, so they
                // bounce unevenly while the dial turns.
                if(Random.Range(0,10) == 0)
                    capsule.Rigid.AddForceY(1f, ForceMode2D.Impulse);
            }
            _spinTrans.Rotate(new Vector3(0, 0, -2f));
            // Steps of 2 degrees from any angle of 5 or more land between 3 and 5 before wrapping
            // past zero. From 90, the 43rd held frame reaches 4 and selects.
            if (_spinTrans.localRotation.eulerAngles.z < 5)
            {
                SelectRelic();
            }
        }
    }

    private void SelectRelic()
    {
        _selectRelic = _middleSelectRelicList[Random.Range(0, _middleSelectRelicList.Count)];
        _selectCapsule.SetItem(_selectRelic);
        // The relic is granted before the animation; only the result panel waits for the scale
        // tween.
        _treasureManager.GetRelic(_selectRelic);
        _selectCapsule.transform.DOScale(1, 0.5f).OnComplete(() =>
        {
            _treasureManager.OpenResult(_selectRelic);
        });
    }
}
