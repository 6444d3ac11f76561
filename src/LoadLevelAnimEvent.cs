/*
 * Forwards scene-load requests, by build index or by name, to LoadingManager.LoadScene.
 */
using UnityEngine;

public class LoadLevelAnimEvent : MonoBehaviour {
    public void LoadLevelIndex(int index) => LoadingManager.LoadScene(index);

    public void LoadLevelName(string name) => LoadingManager.LoadScene(name);
}
