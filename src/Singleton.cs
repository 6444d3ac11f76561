using UnityEngine;

/// <summary>
/// Gives a manager one static instance. A manager marked keepAcrossScenes lives on through scene
/// loads, and a later copy of it destroys itself.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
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
