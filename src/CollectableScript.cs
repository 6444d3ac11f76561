/*
 * Collectable that, once touched by the player or a magnet while the player is alive, moves each
 * frame toward the world point behind the coin UI. It hides itself when it gets within range of
 * that point.
 */
using UnityEngine;
using DG.Tweening;

public class CollectableScript : MonoBehaviour
{
    [HideInInspector]
    public bool isBonusLevel;
    private GameObject coinUI;
    public bool eaten;
    private float step;
    Vector3 temp;
    public Vector3 StartingPosition = Vector3.zero;
    public float speed = 0.5f;
    public float range = 0.5f;
    public float lifetime;
    public bool ableToAdd = true;

    void Awake()
    {
        coinUI = GameObject.FindGameObjectWithTag("Coin Text");
        // The target is computed once here, treating the UI object's position as a screen point.
        temp = Camera.main.ScreenToWorldPoint(coinUI.transform.position);
    }

    // Update is called once per frame
    void Update()
    {
        if (eaten)
        {
            // Disabling the collider stops further triggers while the item flies to the UI.
            GetComponent<CircleCollider2D>().enabled = false;

            step = speed*Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, temp, step);

            DOTween.Play(gameObject);
            // Square box test on both axes. With a range of 0.5, the item hides once it is within
            // 0.5 units of the target in both x and y.
            if (transform.position.x >= temp.x - range)
            {
                if (transform.position.x <= temp.x + range)
                {
                    if (transform.position.y >= temp.y - range)
                    {
                        if (transform.position.y <= temp.y + range)
                        {
                            ableToAdd = false;
                            gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Touches are ignored while the player is dead.
        if (collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("Magnet"))
        {
            if (!PlayerController.instance.isDead)
            {
                eaten = true;
            }
        }
    }
}
