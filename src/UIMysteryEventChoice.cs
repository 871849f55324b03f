/*
 * Shows the text of one choice row and makes its button call the given callback, clearing
 * listeners added by earlier Init calls.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMysteryEventChoice : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI eventTxt;
    [SerializeField] Button choiceBtn;

    public void Init(string text, System.Action onClick)
    {
        eventTxt.text = text;
        
        choiceBtn.onClick.RemoveAllListeners();
        choiceBtn.onClick.AddListener(() => onClick?.Invoke());
    }
}
