/*
 * Runs the post-battle reward screen. Three toggle slots show scrolls set through SetRewardScroll,
 * and the get button stays disabled at half alpha until a toggle is on. Confirming adds the scroll
 * at the matching position of _rewardIDList to the player's deck before finishing, while skipping
 * finishes directly. Finishing saves the player's current HP and stage progress through
 * GameDataManager, then fades to the map scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectReward : MonoBehaviour
{
    [SerializeField] private BattleSystem _battleSystem;

    [Header("RewardData")]
    [SerializeField] private Image _reward1Img;
    [SerializeField] private Text _reward1Name;
    [SerializeField] private Text _reward1Desc;
    [SerializeField] private Image _reward2Img;
    [SerializeField] private Text _reward2Name;
    [SerializeField] private Text _reward2Desc;
    [SerializeField] private Image _reward3Img;
    [SerializeField] private Text _reward3Name;
    [SerializeField] private Text _reward3Desc;

    [Header("Toggles")]
    [SerializeField] private ToggleGroup _rewardToggleGroup; 
    [SerializeField] private Toggle _reward1;
    [SerializeField] private Toggle _reward2;
    [SerializeField] private Toggle _reward3;

    [Header("Buttons")]
    [SerializeField] private Button _getRewardBtn;
    [SerializeField] private CanvasGroup _getRewardCanvasGroup;
    [SerializeField] private Button _skipBtn;

    /// <summary>
    /// Indexed by slot: toggle 1 reads entry 0, toggle 2 reads entry 1 and toggle 3 reads entry 2.
    /// </summary>
    List<ScrollSO> _rewardIDList = new();

    private void OnEnable()
    {
        // Each enable starts with the button disabled and dimmed.
        _getRewardBtn.interactable = false;
        _getRewardCanvasGroup.alpha = 0.5f;

        _reward1.onValueChanged.AddListener(OnToggleValueChanged);
        _reward2.onValueChanged.AddListener(OnToggleValueChanged);
        _reward3.onValueChanged.AddListener(OnToggleValueChanged);

        _getRewardBtn.onClick.AddListener(OnClickGetRewardButton);
        _skipBtn.onClick.AddListener(FinishSelectReward);

        PickRewardID();
    }

    private void PickRewardID()
    {
        _rewardIDList.Clear();
    }

    public void SetRewardScroll(int index, SpawnableSO scroll)
    {
        // Indices 0 to 2 fill the matching slot; any other index changes nothing.
        switch (index)
        {
            case 0:
                _reward1Img.sprite = scroll.SpawnSprite;
                _reward1Name.text = scroll.DisplayName;
                _reward1Desc.text = scroll.Description;
                break;
            case 1:
                _reward2Img.sprite = scroll.SpawnSprite;
                _reward2Name.text = scroll.DisplayName;
                _reward2Desc.text = scroll.Description;
                break;
            case 2:
                _reward3Img.sprite = scroll.SpawnSprite;
                _reward3Name.text = scroll.DisplayName;
                _reward3Desc.text = scroll.Description;
                break;
        }
    }

    private void OnToggleValueChanged(bool isOn)
    {
        if (isOn)
        {
            _getRewardBtn.interactable = true;
            _getRewardCanvasGroup.alpha = 1f;
        }
        else if (_rewardToggleGroup.ActiveToggles().Count() == 0)
        {
            _getRewardBtn.interactable = false;
            _getRewardCanvasGroup.alpha = 0.5f; 
        }
    }

    private void OnClickGetRewardButton()
    {
        // Toggles are checked in order, so the first one that is on decides; with none on, nothing
        // is added but the screen still finishes.
        if(_reward1.isOn)
        {
            SingletonPass<GameDataManager>.instance.AddDeck(_rewardIDList[0], 0);
        }
        else if(_reward2.isOn)
        {
            SingletonPass<GameDataManager>.instance.AddDeck(_rewardIDList[1], 0);
        }
        else if(_reward3.isOn)
        {
            SingletonPass<GameDataManager>.instance.AddDeck(_rewardIDList[2], 0);
        }
        FinishSelectReward();
    }

    private void FinishSelectReward()
    {
        // HP and stage progress are saved before the scene load starts.
        SingletonPass<GameDataManager>.instance.SavePlayerStat(_battleSystem.Player.CurrentHp);
        SingletonPass<GameDataManager>.instance.SaveStageProgressData();
        FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
    }
}
