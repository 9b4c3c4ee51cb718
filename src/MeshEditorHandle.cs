/*
 * Groups the vertices of this object's shared mesh by their world-space position, so that vertices
 * stored more than once at one point can be moved together as a single handle. GetMergedVertices
 * rebuilds that grouping lazily, whenever none exists yet or the transform has changed since the
 * last build. SetMergedVertex moves one such group and writes the result back into the mesh. At
 * runtime the component logs a warning and removes itself when Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshEditorHandle : MonoBehaviour
{
    /// <summary>
    /// World-space position mapped to the indices of every mesh vertex found at exactly that point.
    /// </summary>
    private Dictionary<Vector3, List<int>> mMergedVertices;
    /// <summary>
    /// The transform matrix used for the last rebuild; if it differs from the current one, the
    /// cached keys are stale.
    /// </summary>
    private Matrix4x4 mMergedVerticesMatrix = Matrix4x4.identity;

    public Dictionary<Vector3, List<int>>.KeyCollection GetMergedVertices()
    {
		if (mMergedVertices == null || mMergedVerticesMatrix != transform.localToWorldMatrix)
            RecalculateMergedVertices();

        return mMergedVertices.Keys;
    }

    public void RecalculateMergedVertices()
    {
        // Positions are matched exactly, so vertices that are off by any floating-point error fall
        // into separate groups.
        mMergedVertices = new Dictionary<Vector3, List<int>>();
        mMergedVerticesMatrix = transform.localToWorldMatrix;

        MeshFilter meshFilter = transform.GetComponent<MeshFilter>();
        Vector3[] vertices = meshFilter.sharedMesh.vertices;

        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 worldPos = transform.TransformPoint(vertices[i]);

            if (!mMergedVertices.ContainsKey(worldPos))
                mMergedVertices[worldPos] = new List<int>();

            mMergedVertices[worldPos].Add(i);
        }
    }

    public void SetMergedVertex(Vector3 oldPos, Vector3 newPos)
    {
        // The grouping must already be built and must contain oldPos, or this lookup throws.
        List<int> vertsIds = mMergedVertices[oldPos];
        mMergedVertices.Remove(oldPos);
        mMergedVertices[newPos] = vertsIds;

        MeshFilter meshFilter = transform.GetComponent<MeshFilter>();
        Vector3[] vertices = meshFilter.sharedMesh.vertices;
        Vector3 v_old = transform.InverseTransformPoint(oldPos);
        Vector3 v_new = transform.InverseTransformPoint(newPos);

        for (int i = 0; i < vertices.Length; i++)
        {
            // Matching is done in local space with a small tolerance, not by exact key, so it can
            // also move nearby vertices that were not in the group.
            if ((vertices[i] - v_old).magnitude < 0.0001f)
                vertices[i] = v_new;
        }

        // The edited array takes effect only when it is assigned back to the mesh.
        meshFilter.sharedMesh.vertices = vertices;
        meshFilter.sharedMesh.RecalculateBounds();
        meshFilter.sharedMesh.RecalculateNormals();
    }

    public void Start()
    {
        Debug.LogWarning("MeshEditorHandle: remove this from scene! Object: " + gameObject.name);
        Destroy(this);
    }
}
