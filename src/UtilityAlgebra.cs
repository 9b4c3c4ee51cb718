/*
 * Small vector helpers: rate-limited stepping toward a target value or point, and the offset from
 * a point to a finite segment.
 */
using UnityEngine;

public class UtilityAlgebra
{
    /// <summary>
    /// Uses the current frame's delta time, so the speed is in units per second.
    /// </summary>
    public static float SmoothFloat(float pCurrent, float pNext, float pMaxV)
    {
        return SmoothFloat(pCurrent, pNext, pMaxV, Time.deltaTime);
    }

    public static float SmoothFloat(float pCurrent, float pNext, float pMaxV, float pTimeDelta)
    {
        float distance = pNext - pCurrent;
        float moveDist = pMaxV * pTimeDelta;

        // Snaps onto the target once it is within one step, so the value never overshoots. For
        // example, 0 toward 10 at speed 5 with a delta of 0.1 gives 0.5.
        if (Mathf.Abs(distance) < moveDist)
            return pNext;

        return pCurrent + moveDist * Mathf.Sign(distance);
    }

    public static Vector3 SmoothVector(Vector3 pCurrent, Vector3 pNext, float pMaxV)
    {
        Vector3 distanceVec = pNext - pCurrent;
        float moveDist = pMaxV * Time.deltaTime;

        if (distanceVec.magnitude < moveDist)
            return pNext;

        // Steps by a fixed length along the direction to the target, whatever the distance.
        return pCurrent + moveDist * distanceVec.normalized;
    }

    ///<summary>
    ///Returns vector from the projection of p_PointPos onto segment (p_LinePos; p_LinePos + p_LineNormal) to p_PointPos,
    ///or zero if the projection lies outside the segment
    ///</summary>
    public static Vector3 GetVectorToLine(
            Vector3 p_PointPos, Vector3 p_LinePos, Vector3 p_LineNormal)
    {
        // t is dot(point - linePos, normal) / |normal|^2, which is the projection expressed as a
        // fraction of the segment. For example, a point at (1,1,0) with an origin at zero and a
        // normal of (2,0,0) gives t = 0.5 and the result (0,1,0).
        float t = (p_PointPos[0]*p_LineNormal[0] + p_PointPos[1]*p_LineNormal[1] + p_PointPos[2]*p_LineNormal[2]
                    - p_LinePos[0]*p_LineNormal[0] - p_LinePos[1]*p_LineNormal[1] - p_LinePos[2]*p_LineNormal[2])
                  /(p_LineNormal[0]*p_LineNormal[0] + p_LineNormal[1]*p_LineNormal[1] + p_LineNormal[2]*p_LineNormal[2]);

        // A point lying exactly on the segment also returns zero, so the two cases cannot be told
        // apart.
        if (t > 1 || t < 0) return Vector3.zero;

        return (p_PointPos - (p_LinePos + p_LineNormal*t));
    }
}
