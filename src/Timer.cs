using UnityEngine;

/// <summary>
/// Empty component; adding it to an object has no effect.
/// </summary>
public class Timer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
