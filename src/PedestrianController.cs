/*
 * On OnPlayerCollision, replaces the live pedestrian with an instance of PedestrianDeadPrefab. It
 * copies the world pose of each live transform onto the dead transform with the same name, so the
 * body starts in the live pose, and then destroys the live object. m_isDead makes repeated
 * collisions in the same frame do nothing.
 */
using UnityEngine;

public class PedestrianController : MonoBehaviour
{
    public GameObject PedestrianDeadPrefab = null;
    private bool m_isDead = false;

    public void Start()
    {
        Destroy(gameObject);
    }

    public void OnPlayerCollision()
    {
        if (!m_isDead)
        {
            GameObject pedestrianDead = (GameObject)Instantiate(PedestrianDeadPrefab, transform.position, transform.rotation);
            Transform[] transforms = GetComponentsInChildren<Transform>();
            Transform[] deadTransforms = pedestrianDead.GetComponentsInChildren<Transform>();
            foreach (Transform deadTransform in deadTransforms)
            {
                for (int i = 0; i < transforms.Length; i++)
                {
                    // The dead prefab's root (which has no parent) and direct children of
                    // "Male_Head" keep their prefab pose.
                    if (deadTransform.parent != null && deadTransform.parent.name != "Male_Head" && deadTransform.name == transforms[i].name)
                    {
                        deadTransform.position = transforms[i].position;
                        deadTransform.rotation = transforms[i].rotation;
                        // Setting i to the length ends the inner loop, so the first name match
                        // wins.
                        i = transforms.Length;
                    }
                }
            }
            
            Destroy(gameObject);
            m_isDead = true;
        }
    }
}
