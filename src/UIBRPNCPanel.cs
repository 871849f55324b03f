using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result screen's new-character panel: the unlocked character's picture, name and story.
/// </summary>
public class UIBRPNCPanel : MonoBehaviour
{
    [SerializeField] private Image characterImg;
    [SerializeField] private Text characterNameTxt;
    [SerializeField] private Text characterDescTxt;

    public void SetBRPNCPanel(PlayerCharacterSO characterSO)
    {
        characterImg.sprite = characterSO.FullBodySprite;
        characterNameTxt.text = LocalizationManager.GetTranslation("CharacterSO/PlayerCharacter_Name_" + characterSO.CodeName);
        characterDescTxt.text = LocalizationManager.GetTranslation("CharacterSO/PlayerCharacter_Desc_" + characterSO.CodeName);
    }
}
