using UnityEngine;

public class ScreenWrapManager : Singleton<ScreenWrapManager>
{
    public Vector2 newDestination;
    public LayerMask layerMask;
    public Collider2D leftCollider;
    public Collider2D rightCollider;
    public Collider2D topCollider;
    public Collider2D bottomCollider;
    private RaycastHit2D hit;

    void Start()
    {
        DefineTriggerPositions();
    }

    // Call this every update to prevent the trigger
    // object from missing the player if the play moves too fast
    void Update()
    {
        CheckTeleportationPosition();
    }

    private void DefineTriggerPositions()
    {
        // defining trigger offsets allows me to not have to
        // reposition the trigger objects based on camera position
        if (leftCollider != null)
        {
            // The offset is relative to the collider's transform, so this lands on the screen edge
            // only when that transform sits at the origin, unscaled and unrotated.
            leftCollider.offset = Camera.main.ViewportToWorldPoint(new Vector2(0f, .5f));
        }

        if (rightCollider != null)
        {
            rightCollider.offset = Camera.main.ViewportToWorldPoint(new Vector2(1f, .5f));
        }

        if (topCollider != null)
        {
            topCollider.offset = Camera.main.ViewportToWorldPoint(new Vector2(.5f, 1f));
        }

        if (bottomCollider != null)
        {
            bottomCollider.offset = Camera.main.ViewportToWorldPoint(new Vector2(.5f, 0f));
        }
    }

    private void CheckTeleportationPosition()
    {
        // there's certain checks that need to be done to make sure the screen wrapping
        // doesn't teleport the player multiple times if it gets across to the other border quickly
        // so only do the calculation in the situations where the player is off the polygon

        if (LevelManager.instance.WrapMode && PlayerController.instance != null) {
        Vector2 direction = PlayerController.instance.directionHead;

        // Calculate point it will land on.
        if (PlayerController.instance.isJumping && !PlayerController.instance.isWrapped && PlayerController.instance.shotOffPolygon) {
            hit = Physics2D.Raycast(PlayerController.instance.RayCastPoint.position, -(direction), 100f, layerMask);
            Debug.DrawRay(PlayerController.instance.RayCastPoint.position, -(direction) * 100, Color.blue);
        }

        // hit keeps the last cast result, and before any hit its point is (0,0). The 1-unit check
        // stops the destination being set to a point right at the head.
        if (PlayerController.instance.isJumping && Vector2.Distance(PlayerController.instance.head.position, hit.point) > 1f) {
            newDestination = hit.point;
        } 
        }
    }
}
