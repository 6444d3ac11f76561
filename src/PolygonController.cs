/*
 * Drives one polygon block of a level: crumbling it into fragments and removing it, testing from
 * the player's position whether another polygon lies across any highlighted edge, and drawing
 * editor gizmos for corners and edge normals. Explode needs canCrumble, since only then does Start
 * fetch the Explodable it uses. corners is read as a closed loop, each corner joined to the next
 * and the last to the first, both by DetectNearbyPolygon and by the debug lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class PolygonController : SerializedMonoBehaviour
{
    public bool canCrumble;
    [HideInInspector]
    public Explodable explodableScript;
    [ShowIf("canCrumble", true)]
    public GameObject[] explodableSprites;

    [Title("References from Prefabs", "Objects from this prefab if exist.", TitleAlignments.Left)]
    public GameObject[] corners;
    public GameObject[] lines;
    public GameObject eyes;

    [Title("Raycast Detections", "Used for hints or tutorials.", TitleAlignments.Left)]
    public LayerMask polygonLayer;
    public float raycastLength = 100;
    public bool showRaycast = true;

    [Title("Debugging Settings", "Settings to show debugging visuals of the polygons.", TitleAlignments.Left)]
    public float cornerDebugSize = 0.3f;
    public Color cornerColor = Color.white;
    public bool showDebugLines = true;
    [EnableIf("showDebugLines")]
    public float debugLineSize = 10;

    private void Start()
    {
        if(canCrumble)
        {
            explodableScript = GetComponent<Explodable>();
        }
    }

    public void Explode()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.cramble);

        // Fragments are generated on the spot only if none exist yet and the Explodable allows it;
        // otherwise the existing fragments are shown.
        if (explodableScript.fragments.Count == 0 && explodableScript.allowRuntimeFragmentation)
        {
            explodableScript.GenerateFragments();
        }
        else
        {
            for (int i = 0; i < explodableScript.fragments.Count; i++)
            {
                // Unparented first, so the fragments are no longer children of the polygon when it
                // is destroyed.
                explodableScript.fragments[i].transform.parent = null;
                explodableScript.fragments[i].SetActive(true);
            }
        }

        StartCoroutine(DelayDestroy(0.3f));
    }

    /// <summary>
    /// Worked: with delay 0.3 the polygon vanishes at once, its collider turns off at 0.3 seconds
    /// and the object is destroyed at 0.6 seconds.
    /// </summary>
    IEnumerator DelayDestroy(float delay)
    {
        // The body is hidden by setting its alpha to zero while the fragments take its place.
        GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color.WithAlpha(0);
        eyes.SetActive(false);
        for (int i = 0; i < explodableSprites.Length; i++)
        {
            explodableSprites[i].SetActive(false);
        }
        yield return new WaitForSeconds(delay);
        GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(delay);
        explodableScript.DeleteFragments();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Returns true at the first ray hit belonging to polygonToDetect, and false if no tested
    /// edge's ray reaches it.
    /// </summary>
    public bool DetectNearbyPolygon(GameObject polygonToDetect)
    {
        bool hit = false;

        for (int i = 0; i < corners.Length; i++)
        {
            // Wraps around: with 4 corners, i = 3 pairs with corner 0.
            int cornerIndex = i == corners.Length - 1 ? 0 : i + 1;

            Vector2 cornerVector = corners[cornerIndex].transform.position;
            Vector2 cornerVector2 = corners[i].transform.position;

            // Only edges whose end corner has its first child active are tested; HintPowerUp shows
            // and hides that same child.
            if (corners[cornerIndex].transform.GetChild(0).gameObject.activeInHierarchy)
            {
                var hintLine = cornerVector - cornerVector2;
                var normalized = hintLine / hintLine.magnitude;
                // (-y, x) turns the edge direction 90 degrees counterclockwise; for edge (1,0) the
                // ray points along (0,1), so the side it faces depends on the order of the
                // corners.
                normalized = new Vector2(-normalized.y, normalized.x);

                var playerPosition = (Vector2)PlayerController.instance.transform.position;

                // The ray starts at the player, not at the edge, and RaycastAll returns every
                // collider on polygonLayer along it, so a polygon behind a nearer one still
                // counts.
                RaycastHit2D[] lineHit = Physics2D.RaycastAll(playerPosition, normalized.normalized, raycastLength, polygonLayer);

                if (showRaycast)
                {
                    Debug.DrawLine(playerPosition, playerPosition + normalized.normalized * raycastLength, Color.red);
                }


                if (lineHit.Length > 0)
                {
                    for (int rayIndex = 0; rayIndex < lineHit.Length; rayIndex++)
                    {
                        if (lineHit[rayIndex].collider.gameObject == polygonToDetect)
                        {
                            hit = true;

                            return hit;
                        }
                    }
                }
            }
        }

        return hit;
    }

    private void OnDrawGizmos()
    {
        // Keeps the polygon on the z = 0 plane whenever the editor draws gizmos.
        if (transform.position.z != 0)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        }

        Gizmos.color = cornerColor;
        // Corner markers are drawn only outside play mode.
        if (corners.Length > 0 && !Application.isPlaying)
        {
            for (int i = 0; i < corners.Length; i++)
            {
                Gizmos.DrawCube(corners[i].transform.position, new Vector3(cornerDebugSize, cornerDebugSize, 0));

            }
        }

        // Unselected polygons get faint normals at 10 percent alpha; OnDrawGizmosSelected redraws
        // them in full colour.
        Gizmos.color = cornerColor.WithAlpha(0.1f);
        if (showDebugLines && !Application.isPlaying)
        {
            DebugLines();
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = cornerColor;
        if (showDebugLines && !Application.isPlaying)
        {
            DebugLines();
        }
    }

    private void DebugLines()
    {
        // At least two corners are needed to form an edge.
        if (corners.Length > 1)
        {
            for (int i = 0; i < corners.Length; i++)
            {
                int cornerIndex = i == corners.Length - 1 ? 0 : i + 1;

                Vector2 cornerVector = corners[cornerIndex].transform.position;
                Vector2 cornerVector2 = corners[i].transform.position;

                var debugLine = cornerVector - cornerVector2;
                var normalized = debugLine / debugLine.magnitude;
                normalized = new Vector2(-normalized.y, normalized.x);

                // Each edge's normal is drawn from both of its corners, debugLineSize long.
                Gizmos.DrawLine(cornerVector, cornerVector + normalized * debugLineSize);
                Gizmos.DrawLine(cornerVector2, cornerVector2 + normalized * debugLineSize);
            }
        }
    }
}
