/*
 * Moves an enemy along the waypoints that are children of the spawner's Road transform, beginning
 * at child 0. Start places it on the first waypoint, and FixedUpdate steps it toward the current
 * target unless it is paused. SetMoveSpeed changes the speed, or pauses movement when given zero.
 * Boss enemies get a speed derived from the road's segment lengths.
 */
using UnityEngine;

public class EnemyMove : MonoBehaviour
{
    public float speed = 1f;

    public float rotationSpeed = 10f;

    public bool doRotate = false;

    public bool smoothRotation = false;

    private Rigidbody2D rBody;

    private Vector3 startPosition;

    private Vector3 targetPosition;

    private int roadIndex;

    private float lastWaypointSwitchTime;

    private float pathLength;

    private float totalTimeForPath;

    private float x, y;

    private bool isPaused = false;

    private void Awake()
    {
        rBody = GetComponent<Rigidbody2D>();
    }

    // Use this for initialization
    void Start()
    {
        InitStartPosition();
    }

    void FixedUpdate()
    {
        if (isPaused || GameManager.Instance.IsPlayPaused)
            return;

        FixedUpdatePosition();
    }

    void InitStartPosition()
    {
        // The boss speed replaces the inspector value before the path fields below are computed
        // from it.
        if(this.GetComponent<Enemy>().enemyType == GameManager.LevelType.Boss)
        {
            speed = ComputeBossSpeed();
        }

        startPosition = EnemySpawner.Instance.Road.GetChild(0).transform.position;
        targetPosition = EnemySpawner.Instance.Road.GetChild(1).transform.position;
        // Children 0 and 1 are used here, so the next waypoint fetched is child 2.
        roadIndex = 2;
        transform.position = startPosition;
        lastWaypointSwitchTime = Time.time;
        pathLength = Vector3.Distance(startPosition, targetPosition);
        totalTimeForPath = pathLength / speed;
    }

    public float ComputeBossSpeed()
    {
        float sum = 0;
        // Sums segment lengths starting at child 1; with 5 children, i runs 1 and 2, adding the
        // 1-2 and 2-3 distances.
        for(int i = 1; i < EnemySpawner.Instance.Road.childCount -2; i++)
        {
           sum += Vector3.Distance(EnemySpawner.Instance.Road.GetChild(i).transform.position, EnemySpawner.Instance.Road.GetChild(i + 1).transform.position);
        }

        return sum / 23f;
    }


    void FixedUpdatePosition()
    {
        // if we are really close to target position, grab the next one
        if (Vector3.Distance(transform.position, targetPosition) < 0.05f && roadIndex < EnemySpawner.Instance.Road.childCount)
        {
            // set new start and target position
            startPosition = targetPosition;
            // Post-increment reads the current child and then advances; once roadIndex reaches
            // childCount, the enemy keeps heading at the last waypoint.
            targetPosition = EnemySpawner.Instance.Road.GetChild(roadIndex++)
                .transform.position;
        }

        // if we move we should also rotate to face our target
        if (doRotate)
        {
            if (smoothRotation)
            {
                // Each axis of the facing vector moves a fraction Time.deltaTime * rotationSpeed
                // toward the offset to the target.
                x = Mathf.Lerp(transform.right.x, targetPosition.x - transform.position.x, Time.deltaTime * rotationSpeed);
                y = Mathf.Lerp(transform.right.y, targetPosition.y - transform.position.y, Time.deltaTime * rotationSpeed);
                transform.right = new Vector2(x, y);
            }
            else
            {
                transform.right = targetPosition - transform.position;
            }
        }
        Vector3 direction = (targetPosition - transform.position).normalized;
        // Step length ignores the remaining distance; speed 1 with a 0.02 s step moves 0.02 units.
        transform.position += direction * speed * Time.deltaTime;
    }

    // change the moving speed of the enemy
    public void SetMoveSpeed(float speed)
    {
        // Zero pauses without changing the stored speed, and FixedUpdate skips until a nonzero
        // speed arrives.
        if (speed == 0f)
        {
            isPaused = true;
            return;
        }

        startPosition = transform.position;
        // store the time which is needed to estimate where the object should be located
        lastWaypointSwitchTime = Time.time;
        pathLength = Vector3.Distance(startPosition, targetPosition);
        this.speed = speed;
        totalTimeForPath = pathLength / speed;
        isPaused = false;
    }
}
