using System.Collections;
using UnityEngine;

/// <summary>
/// The player's figure on the world map; it stands on a level square and jumps between them.
/// </summary>
public class MapPlayerController : Singleton<MapPlayerController> {
  public float jumpDuration = 0.4f;

  public void SetupMapPlayer (GameObject square) {
    transform.position = square.transform.position;
  }

  public void JumpToNewPolygon (GameObject square) {
    StopAllCoroutines ();
    StartCoroutine (JumpTo (square.transform.position));
  }

  IEnumerator JumpTo (Vector3 target) {
    Vector3 start = transform.position;
    for (float time = 0; time < jumpDuration; time += Time.deltaTime) {
      transform.position = Vector3.Lerp (start, target, time / jumpDuration);
      yield return null;
    }
    transform.position = target;
  }
}
