/*
 * A trigger on a pedestrian. Any collider outside the PedestrianRoot hierarchy sends
 * OnPlayerCollision to the root and disables the pedestrian's WaypointRunner, if one is set.
 */
using UnityEngine;

public class PedestrianCollisionReporter : MonoBehaviour
{
    public GameObject PedestrianRoot = null;
    public WaypointRunner WaypointScript = null;

    void Start()
    {
        if (PedestrianRoot == null)
        {
            Debug.LogError("PedestrianCollisionReporter: PedestrianRoot is not set!");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // IsChildOf is also true for the root itself, so the pedestrian's own colliders never
        // trigger this.
        if (!other.gameObject.transform.IsChildOf(PedestrianRoot.transform))
        {
            PedestrianRoot.SendMessage("OnPlayerCollision");

            if (WaypointScript != null)
            {
                WaypointScript.enabled = false;
            }
        }
    }
}
