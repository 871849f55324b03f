/*
 * Turns pointer events on a UI element into description popup calls on the shared DescManager.
 * Entering runs the stored action unless that manager has descriptions hidden, and leaving always
 * asks it to close the popup.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DescriptionHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] private bool _isHideMobile;
    
    private RectTransform _rect;
    private Action _descAction;
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (SingletonPass<GameDataManager>.instance.DescManager.HideDesc == false)
        {
            this._descAction?.Invoke();    
        }
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SingletonPass<GameDataManager>.instance.DescManager.ClosePopup();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        
    }
    public void SetDescAction(Action action)
    {
        this._descAction = action;
        // The RectTransform is cached only here, so SetSize works only after SetDescAction has
        // been called.
        this._rect = this.GetComponent<RectTransform>();
    }
    
    public void SetSize(Vector2 size)
    {
        this._rect.sizeDelta = size;
    }
}
