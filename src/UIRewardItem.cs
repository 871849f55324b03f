/*
 * Fills a reward list entry from RewardData. It stores the index, looks up the name under the
 * DeckName key for the data's ID, and shows the sprite and description.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

// Reward 리스트에서 요소의 Prefab 클래스

public class UIRewardItem : UIBaseItemSlot
{
    public int RewardIndex => rewardIndex;

    public void Setup(RewardData rewardData, int index)
    {
        rewardIndex = index;

        // 번역 불러오기
        string str_desc = I2.Loc.LocalizationManager.GetTranslation($"DeckName/Name_{rewardData.data.ID}");

        iconImge.sprite = rewardData.GetSprite();
        nameText.text = str_desc;
        descText.text = rewardData.data.Description;
    }
}
