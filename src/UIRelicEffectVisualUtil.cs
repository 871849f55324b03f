/*
 * Plays a relic icon effect on a target by taking a pooled object, centring it there, and
 * returning it to the pool when finished.
 */
using UnityEngine;

public class UIRelicEffectVisualUtil : MonoBehaviour
{
    [SerializeField] RelicEffectPool pool;

    public void PlayRelicEffect(Sprite icon, RectTransform target)
    {
        var iconGO = pool.Get(target);
        iconGO.transform.localPosition = Vector3.zero;
        var iconComp = iconGO.GetComponent<RelicEffectIcon>();
        iconComp.Play(icon, () => { pool.Return(iconGO); });
    }
}
