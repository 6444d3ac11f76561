using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Singleton for managers that need Odin serialization; it follows the same rule as Singleton.
/// </summary>
public class SingletonSerialized<T> : SerializedMonoBehaviour where T : SingletonSerialized<T>
{
    public static T instance;

    [Tooltip("Keeps this manager alive across scene loads.")]
    public bool keepAcrossScenes;

    protected virtual void Awake()
    {
        SingletonRule.Claim(ref instance, (T)this, keepAcrossScenes);
    }
}
