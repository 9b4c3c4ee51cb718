/*
 * Destroys its own GameObject as soon as it wakes.
 */
using UnityEngine;

public class KongregateAPICreator : MonoBehaviour
{
    void Awake()
    {
        Destroy(gameObject);
    }
}
