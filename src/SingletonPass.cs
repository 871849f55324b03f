using UnityEngine;

/// <summary>
/// Singleton that lives across scene loads: the first instance is kept and marked
/// DontDestroyOnLoad, and any later copy (e.g. from reloading the boot scene) destroys itself.
/// </summary>
public class SingletonPass<T> : MonoBehaviour where T : SingletonPass<T>
{
    public static T instance;

    public virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = (T)this;
        DontDestroyOnLoad(gameObject);
    }
}
