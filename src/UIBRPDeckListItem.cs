/*
 * Drives one selectable deck reward card. On enable it replays an intro that slides the card up
 * from 150 units below, fades it in and fades out a flash overlay, and the button and hover
 * scaling only start working once that intro completes. SetBRPDeckListItem fills the card from a
 * reward plus a visual set and clears the selection. SetSelected toggles the highlight, and
 * ResultBRPDeckListItem hides the card and plays a kept or discarded effect based on that
 * selection.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class UIBRPDeckListItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("부적 리스트 아이템")]
    [SerializeField] private CanvasGroup brpDeckListBox;
    [SerializeField] private Image[] brpDeckListSelectImgs;

    [Header("부적 데이터")]
    [SerializeField] private Text brpDeckListNameTxt;
    [SerializeField] private Image brpDeckBgImg;
    [SerializeField] private Image brpDeckLineImg;
    [SerializeField] private Image brpDeckIconImg;
    [SerializeField] private TextMeshProUGUI brpDeckListContentTxt;

    [Header("부적 연출")]
    [SerializeField] private Image brpDeckListFlashImg;
    [SerializeField] private Image brpDeckListCheckImg;
    [SerializeField] private Button brpDeckListItemBtn;
    [SerializeField] private ParticleSystem brpDeckListSelectEff;
    [SerializeField] private ParticleSystem brpDeckListGetEff;
    [SerializeField] private ParticleSystem brpDeckListDestroyEff;
    [SerializeField] private DescriptionHandler descHandler;
    /// <summary>
    /// Gates both hover handlers; the intro sequence's completion callback sets it to true.
    /// </summary>
    [SerializeField] private bool isTouch;
    [SerializeField] private float delayTime;
    private bool isSelected;
    public bool IsSelected => isSelected;
    public Button BRPDeckListItemBtn => brpDeckListItemBtn;    
    /// <summary>
    /// Handle to the intro sequence. It is killed before a rebuild and on disable, so an earlier
    /// intro stops instead of running alongside a new one.
    /// </summary>
    private Sequence brpDeckListSeq;

    private void OnEnable()
    {
        InitBRPDeckListItem();
        descHandler.SetDescAction(SetDescItemList);
    }

    private void OnDisable()
    {
        brpDeckListSeq.Kill();
    }

    /// <summary>
    /// Puts the card into its pre-intro state and restarts the intro. Example: with delayTime 0.2,
    /// the open sound plays at 0.2 s and the slide runs until at least 0.7 s, when the button is
    /// enabled.
    /// </summary>
    public void InitBRPDeckListItem()
    {
        brpDeckListBox.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -150f);
        brpDeckListBox.alpha = 0;
        for (int i = 0; i < brpDeckListSelectImgs.Length; i++)
        {
            SetAlpha(brpDeckListSelectImgs[i], 0);
        }

        SetAlpha(brpDeckListFlashImg, 1);
        // Stays off until the intro sequence completes, so the card cannot be clicked while it is
        // still animating in.
        brpDeckListItemBtn.enabled = false;

        brpDeckListSelectEff.Stop();
        brpDeckListSeq.Kill();
        brpDeckListSeq = DOTween.Sequence();
        brpDeckListSeq.AppendInterval(delayTime).AppendCallback(()=> {
            AudioController.PlaySound(AudioController.Sounds.rewardItemOpen, 1f, 0f, 1f);
        }).Append(brpDeckListBox.GetComponent<RectTransform>().DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack)).Join(
            brpDeckListBox.DOFade(1, 0.3f)).Join(
            brpDeckListFlashImg.DOFade(0, 0.5f).SetDelay(0.1f)).OnComplete(()=> {
            brpDeckListItemBtn.enabled = true;
            isTouch = true;
        });
    }

    public void SetBRPDeckListItem(RewardData reward, ScrollVisualSO scrollVisual)
    {
        SetSelected(false);
        // The name term is built from the reward ID, so ID 7 looks up "DeckName/Name_7". The body
        // text comes from the reward itself, not from a term.
        string nameTerm = string.Format("DeckName/Name_{0}", reward.data.ID);
        string nameResult = LocalizationManager.GetTranslation(nameTerm);
        brpDeckListNameTxt.text = nameResult;
        brpDeckListContentTxt.text = reward.GetDesc();
        brpDeckIconImg.sprite = reward.GetSprite();
        brpDeckBgImg.sprite = scrollVisual.BgSprite;
        brpDeckLineImg.sprite = scrollVisual.BasiclineSprite;
        brpDeckIconImg.color = scrollVisual.IconColor;
        brpDeckLineImg.color = scrollVisual.LineColor;
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!isTouch)
            return;

        // Entering grows the card to scale 1 and leaving shrinks it to 0.9, so 0.9 acts as the
        // unhovered size.
        this.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isTouch)
            return;

        this.transform.DOScale(0.9f, 0.3f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Both branches tween the same elements in opposite directions. The select images fade to 1 or
    /// 0 over 0.5 s, the check image fills to 1 or 0 over 0.3 s, and the third select image scales
    /// to 1.2 or 0.9.
    /// </summary>
    public void SetSelected(bool isSelected)
    {
        this.isSelected = isSelected; // 아이탬 선택 유무
        if (isSelected)
        {
            AudioController.PlaySound(AudioController.Sounds.rewardSelect, 1f, 0f, 1f);
            for (int i = 0; i < brpDeckListSelectImgs.Length; i++)
                brpDeckListSelectImgs[i].DOFade(1f, 0.5f);
            
            brpDeckListCheckImg.DOFillAmount(1f, 0.3f);
            // Indexes the third entry directly, so brpDeckListSelectImgs needs at least three
            // images.
            brpDeckListSelectImgs[2].transform.DOScale(1.2f, 0.5f).SetEase(Ease.OutBack);
            brpDeckListSelectEff.Play();
        }
        else
        {
            for (int i = 0; i < brpDeckListSelectImgs.Length; i++)
                brpDeckListSelectImgs[i].DOFade(0, 0.5f);

            brpDeckListCheckImg.DOFillAmount(0, 0.3f);
            brpDeckListSelectImgs[2].transform.DOScale(0.9f, 0.5f);
            brpDeckListSelectEff.Stop();
        }
    }

    public void ResultBRPDeckListItem()
    {
        // Hides the card at once without a fade, so only the chosen particle effect stays visible.
        brpDeckListBox.alpha = 0;
        if (IsSelected)
            brpDeckListGetEff.Play();
        else
            brpDeckListDestroyEff.Play();
    }

    public void SetAlpha(Component uiComponent, float alpha)
    {
        if (uiComponent is Image image)
        {
            Color imgColor = image.color;
            imgColor.a = alpha;
            image.color = imgColor;
        }
        else if (uiComponent is Text text)
        {
            Color txtColor = text.color;
            txtColor.a = alpha;
            text.color = txtColor;
        }
    }    

    /// <summary>
    /// Registered with descHandler in OnEnable. It activates the shared manager's GameObject, then
    /// opens the popup at this card with the current body text.
    /// </summary>
    private void SetDescItemList()
    {
        GameDataManager.instance.DescManager.gameObject.SetActive(true);
        GameDataManager.instance.DescManager.OpenAdditionalDescriptionPopup(this.descHandler, this.transform, this.brpDeckListContentTxt.text);
    }
}
