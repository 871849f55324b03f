/*
 * Base class for selectable list slots. It holds the shared UI references and fades
 * selectedOutlineImage in or out over tweenDuration when the toggle changes or SetSelected is
 * called. Subclasses fill the images and texts and use rewardIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class UIBaseItemSlot : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] protected Image bgImg;
    [SerializeField] protected Image iconImge;
    [SerializeField] protected Image lineImg;
    [SerializeField] protected GameObject upgradeBgImg;
    [SerializeField] protected Text nameText;
    [SerializeField] protected TMPro.TMP_Text descText;
    [SerializeField] protected Toggle toggle;
    public RectTransform panelRect;
    public CanvasGroup canvasGroup;
    public Image selectedOutlineImage;

    [SerializeField] protected RectTransform rectTransform;

    protected int rewardIndex;

    public Toggle Toggle => toggle;

    protected Vector3 selectedScale = Vector3.one;
    protected Vector3 unselectedScale = Vector3.one * 0.9f;
    protected float tweenDuration = 0.2f;

    private void Awake()
    {
        // The listener covers later changes, and the direct call makes the outline match the
        // toggle's starting state right away.
        toggle.onValueChanged.AddListener(OnToggleValueChanged);

        OnToggleValueChanged(toggle.isOn);
    }

    private void OnToggleValueChanged(bool isOn)
    {
        // Without an outline image the toggle still works, and only the fade is skipped.
        if (selectedOutlineImage != null)
        {
            Image outlineImg = selectedOutlineImage.GetComponent<Image>();
            if (outlineImg != null)
            {
                outlineImg.DOFade(isOn ? 1f : 0f, tweenDuration)
                          .SetEase(Ease.OutQuad);
            }
        }
    }

    public void SetSelected(bool isSelected)
    {
        if (selectedOutlineImage == null)
            return;

        // Drives the outline directly without changing toggle.isOn or raising its event.
        selectedOutlineImage.DOFade(isSelected ? 1f : 0f, tweenDuration)
                            .SetEase(Ease.OutQuad);
    }
}
