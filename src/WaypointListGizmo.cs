/*
 * In the editor, draws a green sphere and forward ray at each direct child while this object is
 * selected.
 */
using UnityEngine;

public class WaypointListGizmo : MonoBehaviour
{
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;

        foreach (Transform it in this.transform)
        {
            Gizmos.DrawSphere(it.position, 0.75f);
            Gizmos.DrawRay(it.position, it.forward);
        }
    }
}
