using UnityEngine;

/// <summary>
/// Look of a scroll for one rarity: background, line sprites and the colors used on cards, orbs and
/// combo marbles.
/// </summary>
[CreateAssetMenu(fileName = "ScrollVisualSO", menuName = "Scriptable Objects/ScrollVisualSO")]
public class ScrollVisualSO : ScriptableObject
{
    [SerializeField] private Sprite bgSprite;
    [SerializeField] private Sprite basiclineSprite;
    [SerializeField] private Sprite upgradedLineSprite;
    [SerializeField] private Color iconColor = Color.white;
    [SerializeField] private Color lineColor = Color.white;
    [SerializeField] private Color comboColor = Color.white;
    [SerializeField] private Material outlineMat;
    [SerializeField] private float upgradeLineColorIntensity = 1f;

    public Sprite BgSprite => bgSprite;
    public Sprite BasiclineSprite => basiclineSprite;
    public Sprite UpgradedLineSprite => upgradedLineSprite;
    public Color IconColor => iconColor;
    public Color LineColor => lineColor;
    public Color ComboColor => comboColor;
    public Material OutlineMat => outlineMat;
    public float UpgradeLineColorIntensity => upgradeLineColorIntensity;
}
