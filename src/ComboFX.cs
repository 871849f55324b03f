using UnityEngine;

/// <summary>
/// Pooled marble shown for each scroll in a combo run, tinted with the rarity's combo color.
/// </summary>
public class ComboFX : MonoBehaviour
{
    [SerializeField] private SpriteRenderer marbleRenderer;

    public void SetData(Color comboColor)
    {
        marbleRenderer.color = comboColor;
    }
}
