/*
 * Plays the double-tap UI sound when this object is clicked and the tap sound when the pointer
 * enters it; the other handlers are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SettingMenuBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    void Start()
    {
        
    }

    private void OnEnable()
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioController.PlaySound(AudioController.Sounds.uiDoubleTap);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        AudioController.PlaySound(AudioController.Sounds.uiTap);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
