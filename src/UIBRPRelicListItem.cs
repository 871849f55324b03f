/*
 * Drives one relic card that has two modes. SetBRPRelicListItem fills an offered, selectable relic
 * from localized name and description terms. SetOwnedRelic shows a relic already held, formats its
 * description from an effect instance and turns off hover scaling. On enable, the card replays the
 * slide-and-fade intro, enables its button only when the intro ends, and listens for language
 * changes so an owned relic's text can be rebuilt.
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

public class UIBRPRelicListItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("유물 리스트 아이템")]
    [SerializeField] private CanvasGroup brpRelicListBox;
    [SerializeField] private Image[] brpRelicListSelectImgs;

    [Header("유물 데이터")]
    [SerializeField] private Text brpRelicListNameTxt;    
    [SerializeField] private Image brpRelicIconImg;
    [SerializeField] private TextMeshProUGUI brpRelicListContentTxt;

    [Header("유물 연출")]
    [SerializeField] private Image brpRelicListFlashImg;
    [SerializeField] private Image brpRelicListCheckImg;
    [SerializeField] private Button brpRelicListItemBtn;
    [SerializeField] private ParticleSystem brpRelicListSelectEff;
    [SerializeField] private DescriptionHandler descHandler;
    
    /// <summary>
    /// Starts true. SetOwnedRelic and SetSelectable(false) clear it, which blocks hover scaling.
    /// </summary>
    private bool isSelectable = true;
    [SerializeField] private bool isTouch;
    [SerializeField] private float delayTime;
    private bool isSelected;
    public bool IsSelected => isSelected;
    public Button BRPRelicListItemBtn => brpRelicListItemBtn;
    /// <summary>
    /// Only SetOwnedRelic sets this; UpdateText checks it to decide whether there is text to
    /// rebuild.
    /// </summary>
    private RelicSO acquiredRelic;
    private Sequence brpRelicListSeq;

    private void OnEnable()
    {        
        InitBRPRelicListItem();
        descHandler.SetDescAction(SetDescItemList);
        // Paired with the unsubscribe in OnDisable, so inactive cards do not react to language
        // changes.
        LocalizationManager.OnLocalizeEvent += UpdateText;
    }


    private void OnDisable()
    {
        brpRelicListSeq.Kill();
        LocalizationManager.OnLocalizeEvent -= UpdateText;
    }

    /// <summary>
    /// Runs the same intro as the deck card. After delayTime the open sound plays, then the box
    /// rises from y -150 to 0 over 0.5 s while fading in. For example, with delayTime 0.3 the
    /// button works no earlier than 0.8 s.
    /// </summary>
    public void InitBRPRelicListItem()
    {
        brpRelicListBox.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -150f);
        brpRelicListBox.alpha = 0;
        for(int i = 0; i < brpRelicListSelectImgs.Length; i++)
        {
            SetAlpha(brpRelicListSelectImgs[i], 0);
        }

        SetAlpha(brpRelicListFlashImg, 1);
        brpRelicListItemBtn.enabled = false;

        brpRelicListSelectEff.Stop();
        brpRelicListSeq.Kill();
        brpRelicListSeq = DOTween.Sequence();
        brpRelicListSeq.AppendInterval(delayTime).AppendCallback(()=> {
            AudioController.PlaySound(AudioController.Sounds.rewardItemOpen, 1f, 0f, 1f);
        }).Append(brpRelicListBox.GetComponent<RectTransform>().DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack)).Join(
            brpRelicListBox.DOFade(1, 0.3f)).Join(
            brpRelicListFlashImg.DOFade(0, 0.5f).SetDelay(0.1f)).OnComplete(()=> {
            brpRelicListItemBtn.enabled = true;
            isTouch = true;
        });
    }

    public void SetOwnedRelic(RelicSO relic)
    {
        this.acquiredRelic = relic;
        this.isSelectable = false;
        // Unlike an offered relic, the description here is formatted from a fresh effect instance
        // instead of a plain translation term.
        var relicEffect = relic.CreateEffectInstance();
        string nameTerm = string.Format("RelicName/Relic_Name_{0}", relic.ID);
        string nameResult = LocalizationManager.GetTranslation(nameTerm);
        string descResult = relic.GetFormattedDescription(relicEffect);
        brpRelicIconImg.sprite = relic.SpawnSprite;
        brpRelicListNameTxt.text = nameResult;
        brpRelicListContentTxt.text = descResult;
    }

    /// <summary>
    /// Handles language changes. It does nothing until a relic is owned, then reruns SetOwnedRelic
    /// to translate the name and description again.
    /// </summary>
    private void UpdateText()
    {
        if (this.acquiredRelic == null)
            return;

        this.SetOwnedRelic(this.acquiredRelic);
    }

    public void SetBRPRelicListItem(RewardData reward)
    {        
        SetSelected(false);
        // Both terms share the ID: ID 5 reads "RelicName/Relic_Name_5" and
        // "RelicDesc/Relic_Desc_5".
        string nameTerm = string.Format("RelicName/Relic_Name_{0}", reward.data.ID);
        string nameResult = LocalizationManager.GetTranslation(nameTerm);
        string descTerm = string.Format("RelicDesc/Relic_Desc_{0}", reward.data.ID);
        string descResult = LocalizationManager.GetTranslation(descTerm);
        brpRelicListNameTxt.text = nameResult;
        brpRelicListContentTxt.text = descResult;
        brpRelicIconImg.sprite = reward.GetSprite();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Owned or non-selectable cards keep their scale; otherwise entering grows the card to 1
        // and leaving shrinks it to 0.9.
        if (!isTouch || !isSelectable)
            return;

        this.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isTouch || !isSelectable)
            return;

        this.transform.DOScale(0.9f, 0.3f).SetEase(Ease.OutBack);
    }

    public void SetSelected(bool isSelected)
    {
        this.isSelected = isSelected; // 아이탬 선택 유무
        if (isSelected)
        {
            AudioController.PlaySound(AudioController.Sounds.rewardSelect, 1f, 0f, 1f);
            for (int i = 0; i < brpRelicListSelectImgs.Length; i++)
                brpRelicListSelectImgs[i].DOFade(1f, 0.5f);
            
            brpRelicListCheckImg.DOFillAmount(1f, 0.3f);
            // Uses the third highlight image directly, so the array needs at least three entries.
            brpRelicListSelectImgs[2].transform.DOScale(1.2f, 0.5f).SetEase(Ease.OutBack);
            brpRelicListSelectEff.Play();
        }
        else
        {
            for (int i = 0; i < brpRelicListSelectImgs.Length; i++)
                brpRelicListSelectImgs[i].DOFade(0, 0.5f);

            brpRelicListCheckImg.DOFillAmount(0, 0.3f);
            brpRelicListSelectImgs[2].transform.DOScale(0.9f, 0.5f);
            brpRelicListSelectEff.Stop();
        }
    }   
    
    /// <summary>
    /// Also sets the button's interactable flag, so clicking and hover scaling are switched on or
    /// off together.
    /// </summary>
    public void SetSelectable(bool selectable)
    {
        this.isSelectable = selectable;
        BRPRelicListItemBtn.interactable = selectable;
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
    /// Callback passed to descHandler in OnEnable. It activates the shared description manager,
    /// then opens the popup anchored to this card with its current body text.
    /// </summary>
    private void SetDescItemList()
    {
        GameDataManager.instance.DescManager.gameObject.SetActive(true);
        GameDataManager.instance.DescManager.OpenAdditionalDescriptionPopup(this.descHandler, this.transform, this.brpRelicListContentTxt.text);
    }
}
