/*
 * Static helpers that apply one setting across an object hierarchy. These cover finding the root,
 * setting rigidbody flags, and downgrading materials for medium or low quality. The quality
 * helpers change shaders on every non-particle renderer under the object, using
 * renderer.materials, which gives each renderer its own material copies rather than changing
 * shared assets. A shader that is missing or unsupported is logged and not replaced.
 */
using System;
using UnityEngine;

public class UtilityGameObject
{
    /// <summary>
    /// Returns the top of the hierarchy; this is the object itself when it has no parent.
    /// </summary>
    public static GameObject FindRootParent(GameObject pChild)
    {
        return pChild.transform.root.gameObject;
    }

    /// <summary>
    /// Passing true to GetComponentsInChildren includes inactive children, so disabled parts are
    /// switched too.
    /// </summary>
    public static void SetKinematicRecursive(GameObject pObject, bool pIsKinematic)
    {
        Rigidbody[] rbodys = pObject.GetComponentsInChildren<Rigidbody>(true);

        foreach (Rigidbody rbody in rbodys)
        {
            rbody.isKinematic = pIsKinematic;
        }
    }

    /// <summary>
    /// Includes inactive children, just like the kinematic helper above.
    /// </summary>
    public static void SetUseGravityRecursive(GameObject pObject, bool pUseGravity)
    {
        Rigidbody[] rbodys = pObject.GetComponentsInChildren<Rigidbody>(true);

        foreach (Rigidbody rbody in rbodys)
        {
            rbody.useGravity = pUseGravity;
        }
    }

    /// <summary>
    /// Maps toon shaders to cheaper lit ones. White "Toon/Lighted Outline" becomes
    /// "Mobile/Diffuse", other colours become "Diffuse", and the two outline-colour toons become
    /// "VertexLit Simple". Other shaders are left as they are.
    /// </summary>
    public static void SetObjectToMedQuallity(GameObject pObject)
    {
        Renderer[] renderers = pObject.GetComponentsInChildren<Renderer>();

        foreach (Renderer renderer in renderers)
        {
            // Particle renderers keep their materials.
            if (renderer is ParticleRenderer || renderer is ParticleSystemRenderer)
            {
                continue;
            }

            foreach (Material mat in renderer.materials)
            {
                string shaderToSet = null;
                if (mat.shader.name == "Toon/Lighted Outline")
                {
                    if (mat.color == Color.white)
                    {
                        shaderToSet = "Mobile/Diffuse";
                    }
                    else
                    {
                        shaderToSet = "Diffuse";
                    }
                }
                else if (mat.shader.name == "Toon/Lighted Outline Color" || mat.shader.name == "Toon/Unlit Outline Color")
                {
                    shaderToSet = "VertexLit Simple";
                }

                if (shaderToSet != null)
                {
                    mat.shader = Shader.Find(shaderToSet);
                    // Shader.Find and isSupported are used to detect a shader that is missing or
                    // cannot run on this device.
                    if (!mat.shader.isSupported)
                    {
                        Debug.LogError("Shader(" + shaderToSet + "-" + mat.shader.name + ") not found or not supported");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Strips this object's light, and makes its terrain coarser, before switching materials to
    /// unlit shaders.
    /// </summary>
    public static void SetObjectToLowQuallity(GameObject pObject)
    {
        if (pObject.light != null)
        {
            UnityEngine.Object.Destroy(pObject.light);
        }

        if (pObject.GetComponent<Terrain>() != null)
        {
            Terrain terrain = pObject.GetComponent<Terrain>();
            // A pixel error of 200 allows a much rougher heightmap, and a basemap distance of 0
            // uses the basemap at every distance.
            terrain.heightmapPixelError = 200;
            terrain.basemapDistance = 0;
        }

        Renderer[] renderers = pObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            if (renderer is ParticleRenderer || renderer is ParticleSystemRenderer)
            {
                continue;
            }

            foreach (Material mat in renderer.materials)
            {
                string shaderToSet = null;
                // Water is tested before the generic texture case. It becomes a flat texture tiled
                // 100 times, and its WaterSimple component is removed.
                if (mat.shader.name.Contains("Water"))
                {
                    shaderToSet = "Unlit/Texture";
                    mat.SetTextureScale("_MainTex", Vector2.one * 100f);
                    UnityEngine.Object.Destroy(renderer.GetComponent<WaterSimple>());
                }
                else if (mat.HasProperty("_MainTex"))
                {
                    shaderToSet = "Unlit/Texture";
                }
                else if (mat.shader.name == "Toon/Lighted Outline Color" || mat.shader.name == "Toon/Unlit Outline Color" || mat.shader.name == "VertexLit Simple")
                {
                    shaderToSet = "Unlit Simple Color";
                }

                if (shaderToSet != null)
                {
                    mat.shader = Shader.Find(shaderToSet);
                    if (!mat.shader.isSupported)
                    {
                        Debug.LogError("Shader(" + shaderToSet + "-" + mat.shader.name + ") not found or not supported");
                    }
                }
            }
        }
    }
}
