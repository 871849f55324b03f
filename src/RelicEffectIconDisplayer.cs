using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows relic icons one after another at a world position, each from RelicIconPool.
/// </summary>
public class RelicEffectIconDisplayer : MonoBehaviour
{
    public void PlayRelicIconsInSequence(List<Sprite> icons, Vector3 position, Action onComplete)
    {
        StartCoroutine(PlayIcons(icons, position, onComplete));
    }

    /// <summary>
    /// Each icon starts when the previous one has finished; onComplete runs after the last.
    /// </summary>
    private IEnumerator PlayIcons(List<Sprite> icons, Vector3 position, Action onComplete)
    {
        foreach (var icon in icons)
        {
            bool isDone = false;
            RelicIconPool.Instance.GetIcon().Initialize(icon, position, () => isDone = true);
            yield return new WaitUntil(() => isDone);
        }

        onComplete?.Invoke();
    }
}
