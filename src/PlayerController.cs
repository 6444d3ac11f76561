using UnityEngine;

/// <summary>
/// The snake head. It crawls along its polygon's corners, jumps off along the edge's outward
/// normal on a tap, collects what it touches, lands on the next polygon and wins on the polygon
/// holding the GemGoal. Leaving the camera mid-jump loses the level.
/// </summary>
public class PlayerController : Singleton<PlayerController>
{
    [Header("Movement")]
    public float moveSpeed = 8f;
    public float slowSpeed = 2f;
    public float jumpSpeed = 25f;

    [Header("References")]
    public Transform head;
    public Transform RayCastPoint;

    [Header("Continue")]
    public int requiredCollectiblesToContinue = 20;

    [Header("State")]
    public GameObject currentPolygon;
    [Tooltip("The corner that the current edge starts at; the player heads for the next one.")]
    public int cornerCount;
    public Vector2 directionHead;
    public bool canJump = true;
    public bool isJumping;
    public bool shotOffPolygon;
    public bool isWrapped;
    public bool isDead;
    public bool checkIsLose;

    private PolygonController _polygon;
    private float _edgeProgress;
    private bool _slow;

    /// <summary>
    /// The player's collectables total, which the coin texts show.
    /// </summary>
    public int collectiblesNum
    {
        get { return CurrencyManager.instance.currency.collectables; }
    }

    /// <summary>
    /// Starts on the first corner of the polygon tagged "Current Polygon", and listens for the
    /// camera's edge.
    /// </summary>
    private void Start()
    {
        LandOn(GameObject.FindGameObjectWithTag("Current Polygon"));
        cornerCount = 0;
        _edgeProgress = 0f;
        transform.position = Corner(0);
        CameraController.instance.OnCameraEdge.AddListener(LeaveCamera);
    }

    private void Update()
    {
        if (isDead || ScoringManager.instance.isWin)
        {
            return;
        }

        if (isJumping)
        {
            Fly();
        }
        else
        {
            Crawl();

            if (Input.GetMouseButtonDown(0) && canJump)
            {
                Jump();
            }
        }
    }

    public void SetSlowSpeed(bool slow)
    {
        _slow = slow;
    }

    private Vector3 Corner(int index)
    {
        int count = _polygon.corners.Length;
        return _polygon.corners[index % count].transform.position;
    }

    private void Crawl()
    {
        _edgeProgress += (_slow ? slowSpeed : moveSpeed) * Time.deltaTime;

        float edgeLength = Vector3.Distance(Corner(cornerCount), Corner(cornerCount + 1));
        while (_edgeProgress >= edgeLength)
        {
            _edgeProgress -= edgeLength;
            cornerCount = (cornerCount + 1) % _polygon.corners.Length;
            edgeLength = Vector3.Distance(Corner(cornerCount), Corner(cornerCount + 1));
        }

        transform.position = Vector3.MoveTowards(Corner(cornerCount), Corner(cornerCount + 1), _edgeProgress);
        directionHead = ((Vector2)(Corner(cornerCount + 1) - Corner(cornerCount))).normalized;
    }

    /// <summary>
    /// Leaves along the edge's left normal, which points out of a polygon whose corners run
    /// clockwise, as PolygonController.DetectNearbyPolygon casts it.
    /// </summary>
    private void Jump()
    {
        Vector2 edge = Corner(cornerCount + 1) - Corner(cornerCount);
        directionHead = new Vector2(-edge.y, edge.x).normalized;
        isJumping = true;
        shotOffPolygon = true;

        ScoringManager.instance.ChangeJumpScore(1);

        if (_polygon.canCrumble)
        {
            _polygon.Explode();
        }
    }

    private void Fly()
    {
        transform.position += (Vector3)(directionHead * jumpSpeed * Time.deltaTime);

        // A wrapped jump goes on from the far side of the screen, once.
        if (isWrapped && shotOffPolygon && LevelManager.instance.WrapMode)
        {
            transform.position = ScreenWrapManager.instance.newDestination;
            shotOffPolygon = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isDead)
        {
            return;
        }

        if (other.GetComponent<CollectableScript>() != null)
        {
            ScoringManager.instance.ChangeCollectablesScore(1);
            ScoringManager.instance.CheckGoalsMet();
        }
        else if (isJumping && other.GetComponent<PolygonController>() != null)
        {
            LandOn(other.gameObject);

            if (currentPolygon.GetComponentInChildren<GemGoal>() != null)
            {
                ScoringManager.instance.SetCompleteGoal(true);
                ScoringManager.instance.PauseForWin(currentPolygon, gameObject);
            }
        }
    }

    /// <summary>
    /// Makes the polygon current and puts the player on the nearest point of its edges.
    /// </summary>
    private void LandOn(GameObject polygon)
    {
        currentPolygon = polygon;
        _polygon = polygon.GetComponent<PolygonController>();
        isJumping = false;
        shotOffPolygon = false;
        isWrapped = false;

        float nearest = float.MaxValue;
        for (int i = 0; i < _polygon.corners.Length; i++)
        {
            Vector3 start = Corner(i);
            Vector3 edge = Corner(i + 1) - start;
            float along = Mathf.Clamp(Vector2.Dot(transform.position - start, edge) / (edge.magnitude * edge.magnitude), 0f, 1f) * edge.magnitude;
            Vector3 point = Vector3.MoveTowards(start, Corner(i + 1), along);
            if (Vector3.Distance(point, transform.position) < nearest)
            {
                nearest = Vector3.Distance(point, transform.position);
                cornerCount = i;
                _edgeProgress = along;
            }
        }
        transform.position = Vector3.MoveTowards(Corner(cornerCount), Corner(cornerCount + 1), _edgeProgress);
    }

    /// <summary>
    /// On CameraController.OnCameraEdge: leaving the screen mid-jump loses the level.
    /// </summary>
    public void LeaveCamera()
    {
        if (!isJumping || isDead)
        {
            return;
        }

        isDead = true;
        checkIsLose = true;
        isJumping = false;

        ScoringManager.instance.Lose();
        LevelUIManager.instance.requiredCoinText.text = requiredCollectiblesToContinue.ToString();
        LevelUIManager.instance.coinContinueButton.interactable = collectiblesNum >= requiredCollectiblesToContinue;
        LevelUIManager.instance.gameOverPanel.SetActive(true);
    }
}
