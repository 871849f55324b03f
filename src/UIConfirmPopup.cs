/*
 * Modal confirmation popup. Open shows a background and a panel with a message, rewires the
 * buttons, and slides the panel up by offsetY while fading it in. Close hides both.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmPopup : MonoBehaviour
{
    [Header("기본 UI")]
    [SerializeField] private GameObject panel;
    [SerializeField] private Text messageText;
    [SerializeField] private Button confirmBtn;
    [SerializeField] private Button cancelBtn;
    [SerializeField] private Button xCancelBtn;
    [SerializeField] private GameObject bgPanel;

    [Header("애니메이션용")]
    [SerializeField] private RectTransform panelRect;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private float offsetY = 20f;
    [SerializeField] private float animDuration = 0.3f;

    private float origY;

    void Awake()
    {
        // The resting Y is captured once, so every Open animates back to the authored position and
        // not to a value left by an earlier animation.
        origY = panelRect.anchoredPosition.y;
    }

    public void Open(string message, Action onConfirm = null)
    {
        bgPanel.SetActive(true);
        panel.SetActive(true);
        messageText.text = message;

        // Clearing listeners first keeps a reopened popup from running an earlier caller's
        // onConfirm.
        confirmBtn.onClick.RemoveAllListeners();
        cancelBtn.onClick.RemoveAllListeners();
        xCancelBtn.onClick.RemoveAllListeners();

        // onConfirm runs before the popup closes, and a null callback just closes it.
        confirmBtn.onClick.AddListener(() =>
        {
            onConfirm?.Invoke();
            Close();
        });
        cancelBtn.onClick.AddListener(Close);
        xCancelBtn.onClick.AddListener(Close);

        // Example: with origY 0 and offsetY 20 the panel starts at -20 and rises to 0 over
        // animDuration.
        panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, origY - offsetY);
        canvasGroup.alpha = 0f;

        Sequence s = DOTween.Sequence();
        s.Append(panelRect.DOAnchorPosY(origY, animDuration).SetEase(Ease.OutBack));
        s.Join(canvasGroup.DOFade(1f, animDuration).SetEase(Ease.Linear));
    }

    public void Close()
    {
        panel.SetActive(false);
        bgPanel.SetActive(false);
    }
}
