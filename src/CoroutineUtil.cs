using System;
using System.Collections;
using UnityEngine;

public static class CoroutineUtil
{
    /// <summary>
    /// Waits until condition holds or timeout seconds of real time pass, then reports which one
    /// happened: true when the condition was met.
    /// </summary>
    public static IEnumerator WaitUntilOrTimeout(Func<bool> condition, float timeout, Action<bool> onDone)
    {
        float elapsed = 0f;
        while (!condition())
        {
            if (elapsed >= timeout)
            {
                onDone?.Invoke(false);
                yield break;
            }
            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }
        onDone?.Invoke(true);
    }
}
