/*
 * Runs a fortune-stick draw. On enable it rolls six distinct relics by rarity weight, shows them
 * on the sticks and slides the stick holder into place, and only then accepts clicks. Each click
 * shakes the container once. After the fifth shake, one of the six relics is picked at random and
 * granted through the treasure manager, and the result opens after the chosen stick drops. The
 * _isShake flag gates input between animations.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class FortuneTelling : MonoBehaviour
{
    [SerializeField] private TreasureRoomManager _treasureManager;
    [SerializeField] private List<MiddleSelectItem> _relicStickItemList = new List<MiddleSelectItem>();
    [SerializeField] private Transform _stickListParent;
    [SerializeField] private Transform _divinationContainerTrans;
    [SerializeField] private MiddleSelectItem _selectStick;
    
    private List<RelicSO> _middleSelectRelicList = new List<RelicSO>();
    private List<RelicSO> _selectRarity = new List<RelicSO>();
    /// <summary>
    /// Shakes left before the draw; the fifth click brings it to zero.
    /// </summary>
    private int _shakeCount = 5;
    private bool _isShake = true;
    private RelicSO _selectRelic;
    
    private void OnEnable()
    {
        // Blocks clicks until the stick holder finishes moving in.
        _isShake = true;
        while (_middleSelectRelicList.Count < 6)
        {
            // Cumulative split: a roll below the first weight gives Common, below the sum of the
            // first two gives Uncommon, otherwise Rare.
            int ran = Random.Range(0, 100);
            if (ran < _treasureManager.SelectRelicProbability[0])
            {
                _selectRarity = _treasureManager.RelicList.FindAll(x => x.Rarity == eObjectRarity.Common);
                if(_selectRarity.Count != 0)
                    _selectRelic = _selectRarity[Random.Range(0, _selectRarity.Count)];
            }
            else if (ran < _treasureManager.SelectRelicProbability[0] + _treasureManager.SelectRelicProbability[1])
            {
                _selectRarity = _treasureManager.RelicList.FindAll(x => x.Rarity == eObjectRarity.Uncommon);
                if(_selectRarity.Count != 0)
                    _selectRelic = _selectRarity[Random.Range(0, _selectRarity.Count)];
            }
            else
            {
                _selectRarity = _treasureManager.RelicList.FindAll(x => x.Rarity == eObjectRarity.Rare);
                if(_selectRarity.Count != 0)
                    _selectRelic = _selectRarity[Random.Range(0, _selectRarity.Count)];
            }

            // Repeats and empty pools add nothing, so the loop runs until six different relics are
            // collected.
            if (_selectRelic != null && !_middleSelectRelicList.Contains(_selectRelic))
            {
                _middleSelectRelicList.Add(_selectRelic);
            }
        }

        //유물 설정
        for (int i = 0; i < _relicStickItemList.Count ; i++)
        {
            _relicStickItemList[i].SetItem(_middleSelectRelicList[i]);
        }
        
        // Clicks are accepted only after this 2-second move into place.
        _stickListParent.DOLocalMoveY(0, 2f).OnComplete(() =>
        {
            _isShake = false;
        });
    }

    private void Update()
    {
        if (_isShake)
            return;
        
        if (Input.GetMouseButtonDown(0))
        {
            // Set before the tween starts so that clicks during a shake are ignored.
            _isShake = true;
            --_shakeCount;
            
            // Two yoyo loops move the container by (40, 80) and back, 0.15 s each way, about 0.3 s
            // in all.
            _divinationContainerTrans.DOBlendableLocalMoveBy(new Vector3(40f, 80, 0), 0.15f)
                .SetLoops(2, LoopType.Yoyo)
                .OnComplete(() =>
                {
                    // Input reopens only if shakes remain. After the last shake _isShake stays
                    // true, so no further clicks register.
                    if(_shakeCount == 0)
                        SelectRelic();
                    else
                        _isShake = false;
                });
        }
    }

    private void SelectRelic()
    {
        _selectRelic = _middleSelectRelicList[Random.Range(0, _middleSelectRelicList.Count)];
        _selectStick.SetItem(_selectRelic);
        _treasureManager.GetRelic(_selectRelic);
        // Drops the chosen stick to local Y -150. The result opens after 0.5 s, while the relic
        // has already been granted.
        _selectStick.transform.DOLocalMoveY(-150f, 0.5f).OnComplete(() =>
        {
            _treasureManager.OpenResult(_selectRelic);
        });
    }
}
