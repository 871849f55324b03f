using UnityEngine;

/// <summary>
/// Pooled marble shown for each scroll in a combo run, tinted with the rarity's combo color.
/// </summary>
public class ComboFX : MonoBehaviour
{
    [SerializeField] private SpriteRenderer marbleRenderer;
    [SerializeField] private ParticleSystem spawnEff;

    public void SetData(Color comboColor)
    {
        marbleRenderer.color = comboColor;
        if (spawnEff != null) spawnEff.Play();
    }
}
