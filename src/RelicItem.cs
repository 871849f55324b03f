/*
 * Displays one owned relic using the relic's sprite. A counter is bound to the effect's
 * onDisplayCountChanged event only when the effect asks for one, and the icon is greyed when the
 * effect is unavailable. The subscription is dropped on re-setup and on disable. When the
 * description handler fires, the item builds a localized name and formatted text and opens the
 * shared description popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RelicItem : MonoBehaviour
{
    [SerializeField] private Image iconImage;
    [SerializeField] private Text countTxt;
    [SerializeField] private RectTransform relicEffectAnchor;
    
    [SerializeField] private Color disabledColor = new Color(0.3f, 0.3f, 0.3f, 1f); 

    private RelicSO relicSO;
    private BaseRelicEffect currentEffect;
    private bool isEnabled = true;

    [Header("Description")] 
    [SerializeField] protected DescriptionHandler descHandler;
    protected List<Description> descList = new List<Description>();
    
    private void Start()
    {
        descHandler.SetDescAction(SetDescItemList);
    }

    private void OnDisable()
    {
        if (currentEffect != null)
        {
            currentEffect.onDisplayCountChanged -= UpdateCountText;
        }
    }

    public void Setup(RuntimeRelic runtimeRelic)
    {
        // 이전 이벤트 구독 해제 (재활용 시)
        if (currentEffect != null)
        {
            currentEffect.onDisplayCountChanged -= UpdateCountText;
        }

        relicSO = runtimeRelic.RelicSO;
        currentEffect = runtimeRelic.Effect;

        iconImage.sprite = relicSO.SpawnSprite;

        if (currentEffect.ShowCounterText)
        {
            countTxt.gameObject.SetActive(true);
            UpdateCountText(currentEffect.DisplayCount);

            // Only counter-showing effects are subscribed, so both unsubscribe sites are no-ops
            // for other effects.
            currentEffect.onDisplayCountChanged += UpdateCountText;
        }
        else
        {
            countTxt.gameObject.SetActive(false);
        }
        
        SetEnabled(currentEffect.IsAvailable);
    }

    public void UpdateCountText(int count)
    {
        // Zero or negative counts hide the label, e.g. a count of 0 clears the number instead of
        // showing 0.
        if (count > 0)
        {
            countTxt.gameObject.SetActive(true);
            countTxt.text = count.ToString();
        }
        else
        {
            countTxt.gameObject.SetActive(false);
        }
    }
    
    public void SetEnabled(bool isEnabled)
    {
        this.isEnabled = isEnabled;

        // 아이콘 색상
        iconImage.color = isEnabled ? Color.white : disabledColor;
    }
    
    
    public RectTransform GetEffectAnchor()
    {
        return relicEffectAnchor;
    }
    private void SetDescItemList()
    {
        // A fresh effect instance is built just to format the description values, and the
        // localization key is built from the relic ID.
        var effect = relicSO.CreateEffectInstance();
        string desc = relicSO.GetFormattedDescription(effect);
        string relicName = I2.Loc.LocalizationManager.GetTranslation($"RelicName/Relic_Name_{relicSO.ID}");
        
        descList.Clear();
        descList.Add(new Description(relicName, desc));
        // The shared popup object is activated before it is asked to open.
        SingletonPass<GameDataManager>.instance.DescManager.gameObject.SetActive(true);
        SingletonPass<GameDataManager>.instance.DescManager.OpenDescriptionPopup(descHandler, transform, descList);
    }
}
