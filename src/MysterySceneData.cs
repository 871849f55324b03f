/*
 * Holds one mystery scene's UI references and authored text, and fills them from a MysteryEventSO.
 * SetupUI stores the event asset, writes its localized description into the text component and
 * copies its sprites onto the matching Image slots. AnswerCount then reads the choice count from
 * that stored asset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro; 

public class MysterySceneData : MonoBehaviour
{
    [Header("데이터")]
    [SerializeField, Tooltip("MysteryEventSO.UIID와 동일하게 설정")] private int uiID;
    private MysteryEventSO eventData;

    [Header("연출 구성 요소")]
    public Image[] backgroundImages;
    public Image[] objectImages; 
    public CanvasGroup descriptionGroup;
    public TextMeshProUGUI descriptionTextTMP;

    [Header("설명 텍스트")]
    [TextArea] public string descriptionText;

    [Header("답변과 결과")]
    public List<AnswerBlock> answers = new List<AnswerBlock>();

    [System.Serializable]
    public class AnswerBlock
    {
        [TextArea] public string answerText;
        [TextArea] public string resultText;
    }

    public int UIId => uiID;
    /// <summary>
    /// Reads the stored asset, so SetupUI must run first; until then eventData is null.
    /// </summary>
    public int AnswerCount => eventData.EventChoices.Count; 
    
    public void SetupUI(MysteryEventSO eventData)
    {
        this.eventData = eventData;
        int uiID = this.eventData.UIID;
        string eventDescription = I2.Loc.LocalizationManager.GetTranslation($"MysteryEvent/{uiID}_Description");
        descriptionTextTMP.text = eventDescription;
        
        // Sprites map by index, so each Image array must be at least as long as the asset's
        // matching sprite array.
        for (int count = 0; count < this.eventData.BackgroundImages.Length; count++)
        {
            backgroundImages[count].sprite = this.eventData.BackgroundImages[count];
        }
        
        for (int count = 0; count < this.eventData.ObjectImages.Length; count++)
        {
            objectImages[count].sprite = this.eventData.ObjectImages[count];
        }
    }
}
