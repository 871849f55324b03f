using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title screen's base panel, under every other panel; its start button opens the save-slot
/// panel.
/// </summary>
public class TitlePanelManager : MonoBehaviour
{
    [SerializeField] private Button startBtn;

    private void Start()
    {
        startBtn.onClick.AddListener(OnClickStart);
    }

    private void OnClickStart()
    {
        AudioController.PlaySound(AudioController.Sounds.uiMetalTap, 0.8f);
        TitleManager.Instance.OpenPanel(TitleManager.Instance.slotPanelManager.gameObject);
    }

    /// <summary>
    /// The title panel has no focusable buttons, so focus is only cleared when it is back on top.
    /// </summary>
    public void RefreshFocus()
    {
        UIFocusManager.Instance.ClearFocus();
    }
}
