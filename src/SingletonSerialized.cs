using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Singleton for managers that need Odin serialization; it behaves as Singleton does.
/// </summary>
public class SingletonSerialized<T> : SerializedMonoBehaviour where T : SingletonSerialized<T>
{
    public static T instance;

    [Tooltip("Keeps this manager alive across scene loads.")]
    public bool keepAcrossScenes;

    protected virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = (T)this;

        if (keepAcrossScenes)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
