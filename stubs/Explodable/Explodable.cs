// Stand-in for the Explodable 2D sprite destruction package: breaks its object into fragment
// objects placed around it, and deletes them.
using System.Collections.Generic;
using UnityEngine;

public class Explodable : MonoBehaviour
{
    public bool allowRuntimeFragmentation = true;
    const int FRAGMENT_COUNT = 4;
    public List<GameObject> fragments = new List<GameObject>();

    public void GenerateFragments()
    {
        for (int i = 0; i < FRAGMENT_COUNT; i++)
        {
            var fragment = new GameObject(name + " Fragment " + (i + 1));
            fragment.transform.position = transform.position + Quaternion.Euler(0, 0, 360f * i / FRAGMENT_COUNT) * Vector3.up;
            fragment.AddComponent<SpriteRenderer>();
            fragments.Add(fragment);
        }
    }

    public void DeleteFragments()
    {
        foreach (GameObject fragment in fragments) Destroy(fragment);
        fragments.Clear();
    }
}
