using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keyboard focus among the registered IFocusable buttons. One button has focus at a time; the
/// arrow keys move it through the buttons in registration order and Enter clicks it.
/// </summary>
public class UIFocusManager : MonoBehaviour
{
    public static UIFocusManager Instance { get; private set; }

    private readonly List<IFocusable> focusables = new List<IFocusable>();
    private IFocusable current;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (current == null) return;

        if (Input.GetKeyDown(KeyCode.RightArrow)) MoveFocus(1);
        else if (Input.GetKeyDown(KeyCode.LeftArrow)) MoveFocus(-1);
        else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) current.OnClick();
    }

    public void Register(IFocusable focusable)
    {
        if (!focusables.Contains(focusable))
            focusables.Add(focusable);
    }

    public void RequestFocus(IFocusable focusable)
    {
        if (current == focusable) return;

        current?.OnFocusExit();
        current = focusable;
        current.OnFocusEnter();
    }

    /// <summary>
    /// Drops the focus and every registration, so the next panel registers its own buttons.
    /// </summary>
    public void ClearFocus()
    {
        current?.OnFocusExit();
        current = null;
        focusables.Clear();
    }

    /// <summary>
    /// Focuses the button marked IsDefaultFocus, or else the first one registered.
    /// </summary>
    public void SetDefaultFocus()
    {
        IFocusable target = focusables.Find(f => f.IsDefaultFocus);
        if (target == null && focusables.Count > 0) target = focusables[0];
        if (target != null) RequestFocus(target);
    }

    private void MoveFocus(int step)
    {
        int index = focusables.IndexOf(current);
        if (index < 0) return;

        RequestFocus(focusables[(index + step + focusables.Count) % focusables.Count]);
    }
}
