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
        SingletonRule.Claim(ref instance, (T)this, keepAcrossScenes);
    }
}

/// <summary>
/// The rule that both singleton bases follow.
/// </summary>
public static class SingletonRule
{
    /// <summary>
    /// Makes the candidate the instance, unless another live one holds it: then the candidate's
    /// object is destroyed.
    /// </summary>
    public static void Claim<T>(ref T instance, T candidate, bool keepAcrossScenes) where T : MonoBehaviour
    {
        if (instance != null && instance != candidate)
        {
            Object.Destroy(candidate.gameObject);
            return;
        }

        instance = candidate;

        if (keepAcrossScenes)
        {
            Object.DontDestroyOnLoad(candidate.gameObject);
        }
    }
}
