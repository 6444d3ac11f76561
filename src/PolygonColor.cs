using UnityEngine;
using UnityEngine.UI;

public class PolygonColor : MonoBehaviour
{
    void Start()
    {
    }

// Update is called once per frame
void Update()
    {
        
    }
}
