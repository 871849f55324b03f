/*
 * Puts one scroll's sprite and a caller-built label, such as a name with a count, into a result
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollResult : MonoBehaviour
{
    [SerializeField] private Image _scrollImg;
    [SerializeField] private Text _scrollName;
    public void SetScroll(Sprite img, string name)
    {
        _scrollImg.sprite = img;
        _scrollName.text = name;
    }
}
