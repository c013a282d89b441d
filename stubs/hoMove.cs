// Stand-in for hoMove, the waypoint mover of a third-party asset, not the asset itself: it moves
// its object along its waypoints, looping, with the members the game calls.
using UnityEngine;

public class hoMove : MonoBehaviour
{
    public Transform[] waypoints;
    public float speed = 1f;
    bool moving;
    int current;

    public void StartMove()
    {
        current = 0;
        moving = waypoints != null && waypoints.Length > 0;
    }

    public void Stop() => moving = false;

    void Update()
    {
        if (!moving) return;
        transform.position = Vector3.MoveTowards(transform.position, waypoints[current].position, speed * Time.deltaTime);
        if (transform.position == waypoints[current].position) current = (current + 1) % waypoints.Length;
    }
}
