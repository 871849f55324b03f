using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// End-of-run screen listing each distinct deck scroll with its count.
/// </summary>
public class FinalResult : MonoBehaviour
{
    [Header("Kill")]
    [SerializeField] private Text _killCountTxt;

    [Header("Deck")]
    [SerializeField] private Transform _scrollParent;

    [SerializeField] private Button _resultBtn;

    private void OnEnable()
    {
        // The listener is added on every enable.
        _resultBtn.onClick.AddListener(OnClickResultButton);

        SetDeckScroll();
    }

    /// <summary>
    /// Groups the deck by scroll ID and fills inactive child slots in order; once none are free,
    /// remaining types are not shown.
    /// </summary>
    private void SetDeckScroll()
    {
        var deckDataDict = new System.Collections.Generic.Dictionary<SpawnableSO, int>();

        foreach (var deck in SingletonPass<GameDataManager>.instance.PlayerDeck.DeckList)
        {
            // Each deck holds its own clone of the SO, so copies are matched by ID.
            var so = deckDataDict.Keys.FirstOrDefault(k => k.ID == deck.SO.ID) ?? deck.SO;
            if (deckDataDict.ContainsKey(so))
                deckDataDict[so]++;
            else
                deckDataDict.Add(so, 1);
        }

        foreach (var item in deckDataDict)
        {
            item.Deconstruct(out SpawnableSO soType, out int soCnt);

            for (int i = 0; i < _scrollParent.childCount; i++)
            {
                if (!_scrollParent.GetChild(i).gameObject.activeSelf)
                {
                    Sprite scrollSO = soType.SpawnSprite;
                    int scrollCnt = soCnt;
                    // Example: three copies of one scroll show as its name followed by X3.
                    var scrollTxt = $"{soType.DisplayName}X{scrollCnt}";
                    _scrollParent.GetChild(i).GetComponent<ScrollResult>().SetScroll(scrollSO, scrollTxt);
                    _scrollParent.GetChild(i).gameObject.SetActive(true);
                    break;
                }
            }
        }       
    }

    private void OnClickResultButton()
    {
        // Ends progress before returning to the title scene.
        SingletonPass<GameDataManager>.instance.ProgressEnd();
        FadeSceneManager.Instance.LoadSceneWithFade("00_Title");
    }
}
