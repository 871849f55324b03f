using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle's deck list panel; effects that cover the list lay their overlay on its scroll view.
/// </summary>
public class UIDeckListPanelNew : MonoBehaviour
{
    [SerializeField] private ScrollRect deckListScrollRect;

    public ScrollRect DeckListScrollRect => deckListScrollRect;
}
