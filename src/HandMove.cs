/*
 * Moves this object toward a target point each frame while isMoving is set, going faster when
 * farther away, and plays tap animations through its Animator. Start makes the current position
 * both start and target, so nothing moves until new endpoints are set.
 */
using UnityEngine;

public class HandMove : MonoBehaviour
{
    public float speed = 10;

    public Vector3 startPosition;
    public Vector3 targetPosition;
    public bool isMoving;
    public Animator anim;
    private void Awake()
    {
        anim = GetComponent<Animator>();
    }
    void Start()
    {
        startPosition = targetPosition = transform.position;

        PlayTapDownAnimation();
    }

    void Update()
    {
        var distance = Vector3.Distance(transform.position, targetPosition);

        // Distances above 1 scale the speed: at 4 units away the hand moves four times faster, and
        // within 1 unit it moves at the base speed.
        var speedMultiple = distance > 1 ? distance : 1;

        if (isMoving && distance > 0.1f)
        {
            var dir = (targetPosition - transform.position).normalized;

            transform.position += dir * speed * speedMultiple * Time.deltaTime;
        }
        else
        {
            // Within 0.1 units while still moving, TapUp is played again every frame until
            // isMoving is cleared.
            if (isMoving)
            {
                anim.Play("TapUp");
            }
        }
    }

    public void ResetPosition()
    {
        transform.position = startPosition;
    }

    public void PlayTapDownAnimation()
    {
        anim.Play("TapDown");
    }

    public void SetMovingToTrue()
    {
        isMoving = true;
    }

    public void SetMovingToFalse()
    {
        isMoving = false;
    }

    /// <summary>
    /// Only stores the endpoints; ResetPosition is what puts the object at start.
    /// </summary>
    public void setSourceDestinationPosition(Vector3 start, Vector3 end)
    {
        startPosition = start;
        targetPosition = end;
    }
}
