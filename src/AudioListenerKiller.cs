/*
 * Once more than one AudioListener exists in the scene, removes this object's listener and then
 * this component.
 */
using UnityEngine;

public class AudioListenerKiller : MonoBehaviour
{
    
    void Update()
    {
        if (FindObjectsOfType<AudioListener>().Length > 1) {
            DestroyImmediate(GetComponent<AudioListener>());
            Destroy(this);
        }
    }
}
