using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character choice for a new run: button i picks CharacterSOs[i] if this slot has unlocked it, then
/// the difficulty panel opens.
/// </summary>
public class CharacterPanelManager : MonoBehaviour
{
    [SerializeField] private List<CharacterStartBtn> characterBtns = new List<CharacterStartBtn>();

    private void Awake()
    {
        for (int i = 0; i < characterBtns.Count; i++)
        {
            int index = i;
            characterBtns[i].SetClickAction(() => OnClickCharacter(index));
        }
    }

    private void OnClickCharacter(int index)
    {
        var gameDataManager = SingletonPass<GameDataManager>.instance;
        int id = gameDataManager.CharacterSOs[index].ID;
        if (!gameDataManager.slotsaveData.characterUnlock.TryGetValue(id, out bool unlocked) || !unlocked)
            return;

        AudioController.PlaySound(AudioController.Sounds.uiMetalTap, 0.8f);
        gameDataManager.SetCharacter(id);
        TitleManager.Instance.OpenPanel(TitleManager.Instance.difficultyPanelManager.gameObject);
    }

    public void RefreshFocus()
    {
        UIFocusManager.Instance.ClearFocus();
        foreach (var btn in characterBtns)
        {
            UIFocusManager.Instance.Register(btn);
        }
        UIFocusManager.Instance.SetDefaultFocus();
    }
}
