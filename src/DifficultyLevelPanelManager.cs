/*
 * Draws the difficulty emblem for a level from 0 to 20. Levels below 20 use one panel whose marks,
 * star and skeleton sprite are switched per tier. Level 20 swaps to a separate panel that flashes
 * red and fades to white. Each call first hides every mark, then turns on only what the requested
 * level needs, so calls can come in any order.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyLevelPanelManager : MonoBehaviour
{
    [Header("난이도 문양 레벨 패널")]
    [SerializeField] private GameObject dspLowLevelPanel;     // 1~19
    [SerializeField] private GameObject dspFinalLevelPanel;   // 20

    [Header("난이도 레벨 1~19 구성 요소")]
    [SerializeField] private Image dspLowBaseCircleImg;
    [SerializeField] private Image dspLowBaseStarImg;
    [SerializeField] private Image dspLowSkeletonImg;
    [SerializeField] private Sprite[] dspSkeletonSprites;
    
    // 일반 마크 레벨 1~15
    [SerializeField] private Image[] dspLowMarks; // 1~15
    // 고급 마크 레벨 16~19
    [SerializeField] private Image[] dspHighMarks;  // 16~19
    
    [Header("난이도 20 구성 요소")]
    [SerializeField] private Image dspFinalBaseCircleImg;
    [SerializeField] private Image dspFinalBaseStarImg;
    [SerializeField] private Image dspFinalSkeletonImg;
    [SerializeField] private Image dspFinalInsideMark;
    [SerializeField] private Image dspFinalOutsideMark;

    private Sequence dfMarkSeq;

    public void InitDifficultyLevelMark()
    {
        // Only switches the two containers; marks and skeleton keep whatever state the last
        // SetDifficultyLevelMark call left.
        dspLowLevelPanel.SetActive(true);
        dspFinalLevelPanel.SetActive(false);
    }
    
    public void SetDifficultyLevelMark(int value)
    {
        dfMarkSeq?.Kill();
        dfMarkSeq = DOTween.Sequence();
        
        // 1. Clear all UI
        foreach (var mark in dspLowMarks) mark.gameObject.SetActive(false);
        foreach (var mark in dspHighMarks) mark.gameObject.SetActive(false);
        dspLowSkeletonImg.gameObject.SetActive(true);

        // 2. Determine which Main Container should be active
        // dspFinalLevelPanel is for 20; dspLowLevelPanel is for 0-19
        dspLowLevelPanel.SetActive(value < 20);
        dspFinalLevelPanel.SetActive(value == 20);

        // 3. Handle Level 0 (Reset)
        if (value == 0)
        {
            // Level 0 shows only the bare circle with its rotation reset, and returns before the
            // scale pop below.
            dspLowBaseStarImg.gameObject.SetActive(false);
            dspLowSkeletonImg.gameObject.SetActive(false);
            dspLowBaseCircleImg.transform.rotation = Quaternion.identity;
            return;
        }
        else
        {
            dspLowBaseStarImg.gameObject.SetActive(true);
        }

        // Pop-in: snaps to 1.5 times size, then eases back to normal over 0.3 s.
        dspLowLevelPanel.transform.localScale = Vector3.one * 1.5f;
        dspLowLevelPanel.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        // 4. Handle Levels 1-15 (Low Marks)
        if (value >= 1 && value <= 5)
        {
            for (int i = 0; i < value; i++) dspLowMarks[i].gameObject.SetActive(true);
            dspLowSkeletonImg.gameObject.SetActive(false);
        }
        else if (value >= 6 && value <= 10)
        {            
            // Low marks restart at one per tier: level 8 gives (8 - 6) + 1 = 3 marks, and the
            // skeleton sprite tells the tiers apart.
            int count = (value - 6) + 1;
            for (int i = 0; i < count; i++) dspLowMarks[i].gameObject.SetActive(true);
            
            // Skeleton Frame 2 (Levels 6-10)
            // Sprite setup
            dspLowSkeletonImg.sprite = dspSkeletonSprites[0];
            // SetNativeSize resizes the image to the newly assigned sprite, and each tier uses its
            // own vertical offset: 0, 30 or 52.
            dspLowSkeletonImg.rectTransform.anchoredPosition = Vector3.zero;
            dspLowSkeletonImg.SetNativeSize();
        }
        else if (value >= 11 && value <= 15)
        {
            int count = (value - 11) + 1;
            for (int i = 0; i < count; i++) dspLowMarks[i].gameObject.SetActive(true);

            // Skeleton Frame 3 (Levels 11-15)
            // Sprite setup
            dspLowSkeletonImg.sprite = dspSkeletonSprites[1];
            dspLowSkeletonImg.rectTransform.anchoredPosition = new Vector2(0, 30);
            dspLowSkeletonImg.SetNativeSize();
        }
        // 5. Handle Levels 16-19 (High Marks)
        else if (value >= 16 && value <= 19)
        {
            // Low Marks are all on
            foreach (var mark in dspLowMarks) mark.gameObject.SetActive(true);

            // High Mark indices per level
            int[][] groups = new int[][] 
            {
                new int[] { 0, 1, 2 },             // Level 16
                new int[] { 3, 4, 5, 6, 7 },        // Level 17
                new int[] { 8, 9, 10, 11 },         // Level 18
                new int[] { 12, 13, 14 }            // Level 19
            };

            // Groups add up: level 18 gives group 2, so indices 0–11 from groups 0, 1 and 2 are
            // lit, while level 19 lights all fifteen.
            int group = value - 16;
            for (int g = 0; g <= group; g++)
            {
                foreach (int idx in groups[g]) dspHighMarks[idx].gameObject.SetActive(true);
            }

            // Skeleton Frame 4 (Levels 16-19)
            // Sprite setup
            dspLowSkeletonImg.sprite = dspSkeletonSprites[2];
            dspLowSkeletonImg.rectTransform.anchoredPosition = new Vector2(0, 52);
            dspLowSkeletonImg.SetNativeSize();
        }
        else if (value == 20)
        {
            dspFinalLevelPanel.SetActive(true);
            // Colours snap to red and then tween to white over one second, giving a red flash on
            // reaching the final level; this scale pop has no ease set.
            dspFinalBaseCircleImg.color = Color.red;
            dspFinalBaseStarImg.color = Color.red;
            dspFinalSkeletonImg.color = Color.red;
            dspFinalInsideMark.color = Color.red;
            dspFinalOutsideMark.color = Color.red;
            
            // 트윈 효과
            dspFinalBaseCircleImg.DOColor(Color.white, 1f);
            dspFinalBaseStarImg.DOColor(Color.white, 1f);
            dspFinalSkeletonImg.DOColor(Color.white, 1f);
            dspFinalInsideMark.DOColor(Color.white, 1f);
            dspFinalOutsideMark.DOColor(Color.white, 1f);
            
            dspFinalLevelPanel.transform.localScale = Vector3.one * 1.5f;
            dspFinalLevelPanel.transform.DOScale(1f, 0.3f);
        }
    }
}
