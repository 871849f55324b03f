/*
 * Opens a popup that shows one relic as a reward item, and runs the given callback when the
 * confirm button hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class UIRelicPopup : MonoBehaviour
{
    [SerializeField] private GameObject panel;

    [SerializeField] private UIRewardItem rewardItemPrefab;
    [SerializeField] private Transform rewardItemParent;

    [SerializeField] private Button confirmButton;

    public void Show(RelicSO relic, UnityEngine.Events.UnityAction onConfirm)
    {
        panel.SetActive(true);

        // 기존 생성물 삭제(리워드 아이템 하나만 표시하므로 모두 삭제 후 항상 새로 생성)
        foreach (Transform child in rewardItemParent)
            Destroy(child.gameObject);

        var item = Instantiate(rewardItemPrefab.gameObject, rewardItemParent).GetComponent<UIRewardItem>();
        var rewardData = new RewardData { rewardType = RewardType.Relic, data = relic };
        item.Setup(rewardData, 0);

        // Replacing the listeners keeps each confirm press tied only to the latest Show call.
        confirmButton.onClick.RemoveAllListeners();
        confirmButton.onClick.AddListener(() =>
        {
            panel.SetActive(false);
            onConfirm?.Invoke();
        });
    }
}
