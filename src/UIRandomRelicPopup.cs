/*
 * Opens a popup that shows one relic as a reward item under a fixed title, and runs the given
 * callback when the confirm button closes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class UIRandomRelicPopup : MonoBehaviour
{
    [SerializeField] private GameObject panel;

    [SerializeField] private UIRewardItem rewardItemPrefab;
    [SerializeField] private Transform rewardItemParent;

    [SerializeField] private Button confirmButton;

    [SerializeField] private Text titleText;

    public void Show(RelicSO relic, UnityEngine.Events.UnityAction onConfirm)
    {
        panel.SetActive(true);

        // 기존 생성물 삭제(리워드 아이템 하나만 표시하므로 모두 삭제 후 항상 새로 생성)
        foreach (Transform child in rewardItemParent)
            Destroy(child.gameObject);

        // Destroy takes effect at the end of the frame, so old children still exist next to the
        // new item until then.
        var item = Instantiate(rewardItemPrefab.gameObject, rewardItemParent).GetComponent<UIRewardItem>();
        var rewardData = new RewardData { rewardType = RewardType.Relic, data = relic };
        item.Setup(rewardData, 0);

        // The title is set directly rather than through LocalizationManager.
        titleText.text = "유물을 획득했습니다";

        // Clearing first stops repeated Show calls from stacking confirm callbacks from earlier
        // relics.
        confirmButton.onClick.RemoveAllListeners();
        confirmButton.onClick.AddListener(() =>
        {
            panel.SetActive(false);
            onConfirm?.Invoke();
        });
    }
}
