/*
 * Designer-edited asset describing one buff or debuff: its display name, normal and white icons,
 * tick timing, status and stacking kinds, icon display flags, the buff or debuff type it stands
 * for, and an effect object and sound. Every value is set in the inspector and exposed read-only
 * through a matching property; nothing here changes them at runtime.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BuffSO", menuName = "Scriptable Objects/BuffSO")]
public class BuffSO : ScriptableObject
{
    [SerializeField] string displayName;
    [SerializeField] Sprite buffIcon;
    [SerializeField] Sprite buffWhiteIcon;

    [SerializeField] eBuffTickTiming tickTiming;
    [SerializeField] eStatusType statusType;
    [SerializeField] eBuffStackingBehavior stackingBehavior;

    [SerializeField] bool isDisplayTurn;
    [SerializeField] bool hideIcon;
    [SerializeField] bool showIconOnly;
    /// <summary>
    /// Defaults to true, so several icons are allowed unless cleared in the inspector.
    /// </summary>
    [SerializeField] bool canStackMultipleIcons = true;

    [SerializeField] eBuffType buffType;
    [SerializeField] eDebuffType debuffType;

    [SerializeField] GameObject effectObj;
    [SerializeField] AudioClip effectSound;

    public string DisplayName => displayName;
    public Sprite BuffIcon => buffIcon;
    public Sprite BuffWhiteIcon => buffWhiteIcon;

    public eBuffTickTiming TickTiming => tickTiming;
    public eStatusType StatusType => statusType;
    public eBuffStackingBehavior StackingBehavior => stackingBehavior;
    public eBuffType BuffType => buffType;
    public eDebuffType DebuffType => debuffType;

    public bool IsDisplayTurn => isDisplayTurn;
    public bool HideIcon => hideIcon;
    public bool ShowIconOnly => showIconOnly;
    public bool CanStackMultipleIcons => canStackMultipleIcons;

    public GameObject EffectObj => effectObj;
    public AudioClip EffectSound => effectSound;
}
