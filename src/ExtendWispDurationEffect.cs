/*
 * Only exposes a configured wisp duration bonus; Setup adds nothing beyond the base setup.
 */
using UnityEngine;

public class ExtendWispDurationEffect : BaseRelicEffect
{
    [SerializeField] private int value;

    public int DurationBonus => value;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
    }

}
