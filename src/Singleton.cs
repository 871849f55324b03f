using UnityEngine;

/// <summary>
/// Scene singleton: each scene's object replaces the last one as instance and goes with its scene.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T instance;

    protected virtual void Awake()
    {
        instance = (T)this;
    }
}
