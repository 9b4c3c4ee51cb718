/*
 * Merges the meshes of child objects into one mesh per material name. The first loop collects a
 * CombineInstance for each child that has a MeshFilter and a single-material MeshRenderer, grouped
 * by material name, and strips that child's filter and renderer. The second loop builds one
 * "_CombMesh" child per group, fills it with the merged mesh and gives it the material that was
 * first seen under that name.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombineChildMeshes : MonoBehaviour {
	void Start () {
        Dictionary <string/*material_name*/,List<CombineInstance>/*instances_to_combine*/> combineMap = 
            new Dictionary<string, List<CombineInstance>>();
        Dictionary <string/*material_name*/, Material/*actual_material*/> matMap = 
            new Dictionary<string, Material>();

        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();

        foreach (MeshFilter filter in filters)
        {
            GameObject go = filter.gameObject;

            MeshRenderer renderer = go.GetComponent<MeshRenderer>();

            if (renderer == null)
            {
                continue;
            }

            Material[] mats = renderer.sharedMaterials;
            // Children with several materials are left as they are, keeping their own filter and
            // renderer.
            if (mats.Length > 1)
            {
                Debug.LogWarning("CombineChildMeshes: could not combine mesh because it has multiple materials. " + go.name);
                continue; //can't handle it atm.
            }

            Material mat = mats[0];

            // A name's first occurrence creates the list and records that Material, so later
            // materials with the same name share the first one.
            if (!combineMap.ContainsKey(mat.name))
            {
                combineMap.Add(mat.name, new List<CombineInstance>());
                matMap.Add(mat.name, mat);
            }

            CombineInstance inst = new CombineInstance();
            inst.mesh = filter.sharedMesh;
            // The world matrix puts the vertices in world space. The new object is created at the
            // origin before parenting, so it lines up with where the originals were.
            inst.transform = go.transform.localToWorldMatrix;
            
            combineMap[mat.name].Add(inst);

            // Destroy only takes effect at the end of the frame, so the renderer is hidden now to
            // avoid drawing it twice alongside the merged mesh.
            renderer.enabled = false;
            Destroy(filter);
            Destroy(renderer);
        }

        foreach (KeyValuePair<string, List<CombineInstance>> pair in combineMap)
        {
            GameObject combGo = new GameObject("_CombMesh");
            combGo.transform.parent = transform;

            MeshFilter combFilter = combGo.AddComponent<MeshFilter>();
            MeshRenderer combRenderer = combGo.AddComponent<MeshRenderer>();

            combFilter.mesh = new Mesh();
            combFilter.mesh.CombineMeshes(pair.Value.ToArray());

            combRenderer.sharedMaterial = matMap[pair.Key];
        }
        
    }
}
