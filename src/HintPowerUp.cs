/*
 * Shows chosen polygon edges as a gold hint. On Start, each EdgeHighlight, a polygon plus a corner
 * index, is resolved to the sprite under that corner. Two inspector buttons, usable only in play
 * mode, either show those sprites in goldGlowColor, growing from zero scale, or hide them again.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;

public class HintPowerUp : MonoBehaviour
{
    public List<EdgeHighlight> edges;
    public Color goldGlowColor;

    SpriteRenderer[] edgeSprites;

    void Start()
    {
        StoreSprites();
    }

    /// <summary>
    /// The first child of a corner holds the sprite for the edge at that corner;
    /// DetectNearbyPolygon tests the same child.
    /// </summary>
    public SpriteRenderer GetEdge(PolygonController polygon, int cornerIndex)
    {
        return polygon.corners[cornerIndex].transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    void StoreSprites()
    {
        edgeSprites = new SpriteRenderer[edges.Count];

        for (int i = 0; i < edges.Count; i++)
        {
            edgeSprites[i] = GetEdge(edges[i].polygon, edges[i].cornerIndex);
        }
    }

    void ToggleEdges(bool toggle)
    {
        for (int i = 0; i < edgeSprites.Length; i++)
        {
            if (toggle)
            {
                edgeSprites[i].color = goldGlowColor;
                edgeSprites[i].gameObject.SetActive(toggle);
                // From() makes the tween start at scale zero and grow back to the sprite's current
                // scale over two seconds.
                edgeSprites[i].transform.DOScale(0, 2).From();
            }
            else
            {
                edgeSprites[i].gameObject.SetActive(toggle);
            }
        }
    }

    private void OnDrawGizmos()
    {
        // Renames a new, unparented object that still has the default name when the editor draws
        // gizmos.
        if(transform.parent == null && gameObject.name == "GameObject")
        {
            gameObject.name = "Hint Power Up";
        }
    }

    bool isPlaying()
    {
        return Application.isPlaying;
    }

    /// <summary>
    /// Play mode is required because edgeSprites is only filled in Start.
    /// </summary>
    [HorizontalGroup, Button, EnableIf("isPlaying"), PropertyOrder(-1)]
    public void DisableHighlightedEdge()
    {
        ToggleEdges(false);
    }

    [HorizontalGroup, Button, EnableIf("isPlaying"), PropertyOrder(-1)]
    public void EnableEnableHighlightedEdge()
    {
        ToggleEdges(true);
    }
}

/// <summary>
/// Chooses one edge to highlight: corners[cornerIndex] of the given polygon.
/// </summary>
[System.Serializable]
public class EdgeHighlight
{
    public PolygonController polygon;
    public int cornerIndex;
}
