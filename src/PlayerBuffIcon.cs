/*
 * Shows a buff sprite with an optional count label, and hides the icon by deactivating its
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerBuffIcon : MonoBehaviour
{
    [SerializeField] private Transform _parentTrans;

    [SerializeField] private Image iconImage;
    [SerializeField] private TextMeshProUGUI pointText;

    void Start()
    {

    }
    /// <summary>
    /// 이미지만 넣을 시 count 인자에 -1할당
    /// </summary>
    public void Setup(Sprite sprite, int count)
    {
        iconImage.sprite = sprite;
        // Any count of zero or below clears the label, so 0 also hides the number, while 3 shows
        // "3".
        pointText.text = count > 0 ? count.ToString() : "";

        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
