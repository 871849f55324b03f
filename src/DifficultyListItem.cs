/*
 * Animates a difficulty list entry in each time it is enabled, sliding it up 30 units into place
 * and fading it in over 0.3 s, and holds the text that SetDifficultyListItem assigns.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyListItem : MonoBehaviour
{
    [SerializeField] private CanvasGroup dlpItemCG;
    [SerializeField] private Image dlpItemBgImg;
    [SerializeField] private Text dlpItemTxt;

    private void OnEnable()
    {
        // Running tweens are killed first so a quick re-enable restarts from the start position
        // instead of competing with the old tween.
        dlpItemCG.GetComponent<RectTransform>().DOKill();
        dlpItemCG.DOKill();
        
        // 1. 초기 위치 및 상태 강제 설정
        dlpItemCG.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -30f, 0f);
        dlpItemCG.alpha = 0f;
        
        dlpItemCG.GetComponent<RectTransform>().DOAnchorPosY(0f, 0.3f);
        dlpItemCG.DOFade(1f, 0.3f);
    }

    // 리스트 데이터 설정
    public void SetDifficultyListItem(string value)
    {
        dlpItemTxt.text = value;
    }
}
