/*
 * Each time the panel is enabled it deactivates every object in gameobjectsToDisable; on Start it
 * also looks up the scene object named Canvas.
 */
using UnityEngine;

public class LevelCompletePanel : MonoBehaviour
{
    GameObject mainCanvas;
    public GameObject[] gameobjectsToDisable;

    // Start is called before the first frame update
    void Start()
    {
        if(mainCanvas == null)
        {
            mainCanvas = GameObject.Find("Canvas");
        }
    }

    void OnEnable()
    {
        foreach (GameObject go in gameobjectsToDisable)
        {
            go.SetActive(false);
        }
    }
}
