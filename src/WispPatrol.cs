/*
 * Makes a wisp wander: it alternates between moving toward a random point movementRadius away in
 * the XZ plane for moveDuration seconds and waiting for waitDuration seconds. Its height bobs
 * independently of this. SetNextPoint picks each target, retrying while the point is off camera,
 * and sets moveSpeed so the trip takes about moveDuration.
 */
using UnityEngine;

public class WispPatrol : MonoBehaviour
{
    public float moveTimer = 0, moveSpeed = 0, waitTimer = 0;
    public bool moving = false;
    public Vector3 nextMovePoint;
    public float baseHeight = 1.5f;
    public float maxHeightDelta = 0.5f;

    public float movementRadius = 3; // m
    public float moveDuration = 5; //s
    public float waitDuration = 5; //s

    void Start ()
    {
        if (moving)
        {
            SetNextPoint();
        }
    }

    void Update ()
    {
        // Resets the global time scale every frame, which affects every object in the scene, not
        // only this wisp.
        Time.timeScale = 1; 
        if (moving)
        {
            moveTimer += Time.deltaTime;
            Move();
            if (moveTimer >= moveDuration)
            {
                moveTimer = 0;
                moving = false;
                print("waiting");
            }
        }
        else
        {
            waitTimer += Time.deltaTime;

            if (waitTimer >= waitDuration)
            {
                waitTimer = 0;
                moving = true;
                SetNextPoint();
                print("moving");
            }
        }

        // Overrides y after Move, so movement only changes x and z. PingPong with maxHeightDelta
        // 0.5 takes the height from 1.5 to 2 and back each second.
        transform.position = new Vector3(transform.position.x, 
                                         baseHeight + Mathf.PingPong(Time.time, maxHeightDelta),
                                         transform.position.z);
    }

    private void Move()
    {
        transform.position = Vector3.MoveTowards(transform.position, nextMovePoint, moveSpeed * Time.deltaTime);
    }

    private void SetNextPoint(int tries = 0)
    {
        float deltaX = Random.Range(-movementRadius, movementRadius);
        // Places the point on a circle of radius movementRadius: with radius 3 and deltaX 1.8,
        // deltaZ is 2.4, so the distance is exactly 3.
        float deltaZ = Mathf.Sqrt(movementRadius * movementRadius - deltaX * deltaX);
        // Random.Range with ints excludes the upper bound, so only draws from 51 to 99 flip the
        // sign: 49 out of 100.
        if (Random.Range(0, 100) > 50)
        {
            deltaZ *= -1;
        }
       
        Vector3 candidatePoint = new Vector3(transform.position.x + deltaX, transform.position.y, transform.position.z + deltaZ);

        Vector3 viewportPoint = Camera.main.WorldToViewportPoint(candidatePoint);
        // Points off camera are rejected by retrying, up to 100 times; a wisp with no point in
        // view, such as one far off screen, stays where it is until its next move.
        if (viewportPoint.x < 0 || viewportPoint.x > 1 || viewportPoint.y < 0 || viewportPoint.y > 1)
        {
            if (tries < 100)
            {
                SetNextPoint(tries + 1);
            }
            else
            {
                nextMovePoint = transform.position;
            }
        }
        else
        {
            nextMovePoint = candidatePoint;
            // Speed is distance over duration, so the wisp arrives as the move timer runs out;
            // MoveTowards never overshoots.
            moveSpeed = Vector3.Distance(transform.position, nextMovePoint) / moveDuration;
        }
    }
}
