/*
 * Static-batches this object and its children once, on start.
 */
using UnityEngine;

public class StaticBatchCombine : MonoBehaviour
{
    void Start()
    {
        StaticBatchingUtility.Combine(gameObject);
    }
}
