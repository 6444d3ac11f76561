/*
 * Opens the native share sheet with the app link as text and URL. The subject either names the
 * game or the level just completed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Sharer : MonoBehaviour {

    public void ShareGeneric() {
        Share("I'm playing Leap-A-Head!");
    }

    public void ShareLevelComplete() {
        Share("I completed level " + LevelManager.instance.CurrLevelNum + " in Leap-A-Head!");
    }

    public static void Share(string subject) {
        string url = Utilities.GetAppURL(true);
        NativeShare.Share(url, null, url, subject, "text/plain", true, "Select sharing app");   
    }
}
