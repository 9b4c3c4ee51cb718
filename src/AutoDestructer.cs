using UnityEngine;

/// <summary>
/// Removes its game object TimeToLive seconds after Start.
/// </summary>
public class AutoDestructer : MonoBehaviour {
    public float TimeToLive = 15f;

	// Use this for initialization
	void Start () {
        Destroy(gameObject, TimeToLive);	
	}
}
