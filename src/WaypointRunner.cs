/*
 * Moves the object along Waypoints at a constant Velocity, looping back to the start. Start places
 * it at StartIndex. Each Update steps toward the next waypoint and advances the index within
 * WAYPOINT_REACHED_DIST. Rotation blends from the current to the next waypoint's rotation as the
 * segment is covered, then applies the rotation the object started with.
 */
using UnityEngine;

public class WaypointRunner : MonoBehaviour
{
    private const float WAYPOINT_REACHED_DIST = 0.25f;

    public Transform[] Waypoints = new Transform[0];
    public float Velocity = 10f;
    public int StartIndex;
    public bool TeleportLast = true;

    private int m_currentIndex;
    private Quaternion m_localRotation;

    void Start()
    {
        if (Waypoints.Length == 0)
        {
            Debug.LogError("Waypoints are not defined for " + gameObject.name);
        }

        // The starting world rotation is kept as an offset applied after every waypoint blend.
        m_localRotation = transform.rotation;

        transform.position = Waypoints[StartIndex].position;
        transform.rotation = Waypoints[StartIndex].rotation;
        m_currentIndex = StartIndex;
    }

    void Update()
    {
        if (Waypoints.Length == 0)
        {
            Debug.LogError("Waypoints are not defined for " + gameObject.name);
        }

        // With TeleportLast, arriving at the last waypoint jumps straight back to waypoint 0
        // instead of travelling the closing segment.
        if (TeleportLast && m_currentIndex == Waypoints.Length - 1)
        {
            transform.position = Waypoints[0].position;
            transform.rotation = Waypoints[0].rotation;
            m_currentIndex = 0;
        }

        int nextIndex = getNextIndex(m_currentIndex);
        Vector3 nextWaypointPos = Waypoints[nextIndex].position;

        // Once the next waypoint is within 0.25, it becomes current and the target moves on.
        if ((nextWaypointPos - transform.position).magnitude < WAYPOINT_REACHED_DIST)
        {
            m_currentIndex = nextIndex;

            nextIndex = getNextIndex(m_currentIndex);
            nextWaypointPos = Waypoints[nextIndex].position;
        }

        Vector3 dir = nextWaypointPos - transform.position;
        Vector3 n = dir.normalized;

        // The direction is normalized, so speed stays at Velocity units per second whatever the
        // distance.
        transform.position += Velocity * n * Time.deltaTime;

        // t is the share of the segment still remaining. For a segment 10 long with 4 left, t =
        // 0.4, so 1 - 0.4 = 0.6 and the rotation is 60% of the way to the next waypoint.
        float t = dir.magnitude / (nextWaypointPos - Waypoints[m_currentIndex].position).magnitude;
        t = 1f - Mathf.Clamp(t, 0f, 1f);

        transform.rotation = Quaternion.Lerp(Waypoints[m_currentIndex].rotation, Waypoints[nextIndex].rotation, t) * m_localRotation;
    }

	void OnDrawGizmosSelected ()
    {
		Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.5f);
	}

    /// <summary>
    /// Wraps past the last index back to 0.
    /// </summary>
    private int getNextIndex(int pCurrIndex)
    {
        int nextIndex = pCurrIndex + 1;
        if (nextIndex >= Waypoints.Length)
        {
            nextIndex = 0;
        }

        return nextIndex;
    }
}
