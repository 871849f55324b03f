/*
 * Scene-wide singleton for the title screen that keeps a stack of open panels. Opening a panel
 * pushes it and calls that panel's focus refresh. Closing pops it and refreshes focus for the new
 * top, or for the title panel once the stack is empty. Start builds the panel-to-refresh map and
 * reopens the slot or character panel according to GameDataManager's return type. It then restarts
 * the title music.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
    public TitlePanelManager titlePanelManager;
    public SlotPanelManager slotPanelManager;
    public CharacterPanelManager characterPanelManager;
    public DifficultyPanelManager difficultyPanelManager;
    public IntroPanelManager introPanelManager;

    [SerializeField] private Stack<GameObject> openPanelStack = new Stack<GameObject>();

    /// <summary>
    /// Panels not listed here, such as the intro panel, open and close without any focus refresh.
    /// </summary>
    private Dictionary<GameObject, System.Action> panelFocusRefreshMap;

    public static TitleManager Instance { get; private set; }

    private void Awake()
    {
        // Set in Awake so other objects can reach Instance from their own Start.
        Instance = this;
    }

    void Start()
    {
        panelFocusRefreshMap = new Dictionary<GameObject, System.Action>
        {
            { titlePanelManager.gameObject,        titlePanelManager.RefreshFocus },
            { slotPanelManager.gameObject,         slotPanelManager.RefreshFocus },
            { characterPanelManager.gameObject,    characterPanelManager.RefreshFocus },
            { difficultyPanelManager.gameObject,   difficultyPanelManager.RefreshFocus }
        };

        if (SingletonPass<GameDataManager>.instance.returnTitleType == eReturnTitleType.Slot)
        {
            OpenPanel(slotPanelManager.gameObject);
        }
        else if(SingletonPass<GameDataManager>.instance.returnTitleType == eReturnTitleType.Character)
        {
            OpenPanel(characterPanelManager.gameObject);
        }
        // Init runs after any reopened panel, so music starts in both branches.
        Init();
    }

    public void Init()
    {
        if (AudioController.InitCheck)
        {
            AudioController.ReleaseMusic();
            AudioController.PlayMusic(AudioController.Music.titleMusic, 0.8f);
        }
    }

    // 새 패널 열기
    public void OpenPanel(GameObject panel)
    {
        panel.SetActive(true);
        openPanelStack.Push(panel);

        // Panel에 맞는 포커스 관리자 호출
        if (panelFocusRefreshMap.TryGetValue(panel, out var refresh))
        {
            refresh.Invoke();
        }
    }

    // 현재 패널 닫기
    public void CloseTopPanel()
    {
        // Closing with nothing open does nothing.
        if (openPanelStack.Count == 0) return;

        var closed = openPanelStack.Pop();
        closed.SetActive(false);

        if (openPanelStack.Count == 0)
        {
            titlePanelManager.RefreshFocus();
            return;
        }

        var top = openPanelStack.Peek();
        if (panelFocusRefreshMap.TryGetValue(top, out var refresh))
        {
            refresh?.Invoke();
        }
    }


    public void ImgToAlpha(Image image, float alpha)
    {
        // A null image is skipped, and only the alpha channel changes; the RGB values stay as they
        // are.
        if (image == null) return;
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }
}
