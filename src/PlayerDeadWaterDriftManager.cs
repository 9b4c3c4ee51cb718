/*
 * Lifts and drags each child rigidbody of this object once it sinks below the height of the object
 * tagged "Water", and removes this component at start if no such object exists. The first body
 * found below that height in an Update triggers one splash effect and one splash sound, both
 * scaled by its vertical speed; the two flags stop either from repeating. After that, submerged
 * bodies get an upward push that grows with depth, plus random jitter and heavy drag.
 */
using UnityEngine;

public class PlayerDeadWaterDriftManager : MonoBehaviour {

	public AudioClip WaterSplashSounds;
	private float m_waterHight;
  private Rigidbody[] m_bodies;

  private bool m_isSoundPlayed;
  private bool m_splashDone;

	private float LIFT = 20f;

	void Start () {
		GameObject waterObject = GameObject.FindWithTag("Water");
		if (waterObject) {
      m_waterHight = waterObject.transform.position.y;
      m_bodies = GetComponentsInChildren<Rigidbody>();
		} else {
      Destroy(this);
		}
	}

	void Update () {
    foreach (Rigidbody body in m_bodies) {

      if (body == null) {
        continue;
      }

      if (body.position.y < m_waterHight) {
        
        if (!m_splashDone) {
          GameObject splash = (GameObject)Instantiate(Resources.Load ("Prefabs/WaterSplash"), body.position, Quaternion.identity);
          splash.transform.position = splash.transform.position - Vector3.up * 2f;
          // Emission scale from fall speed: a vertical speed of -60 gives 3, and anything slower
          // than -20 stays at the floor of 1.
          float volume = Mathf.Clamp(Mathf.Abs(body.velocity.y * 0.05f), 1f, 10f);
          splash.particleEmitter.minEmission = splash.particleEmitter.minEmission * volume;
          splash.particleEmitter.maxEmission = splash.particleEmitter.maxEmission * volume;
          splash.particleEmitter.localVelocity = splash.particleEmitter.localVelocity * volume;
          m_splashDone = true;
        }

        if (!m_isSoundPlayed) {
          m_isSoundPlayed = true;
          // Plays on the parent's AudioSource, with volume scaled the same way but clamped to
          // [0,1]: -10 gives 0.5.
          transform.parent.audio.PlayOneShot(WaterSplashSounds, Mathf.Clamp(Mathf.Abs(body.velocity.y * 0.05f), 0f, 1f));
        }

        // The push is depth times LIFT times mass, with a minimum depth factor of 0.75: at 2 units
        // deep it is 40×mass, and at 0.3 deep it is 15×mass. The jitter is also scaled by mass.
        body.AddForce(Mathf.Max(0.75f, Mathf.Abs(body.position.y - m_waterHight))* Vector3.up * LIFT * body.mass + Random.insideUnitSphere * body.mass);
        body.drag = 10f;
      } else {
        // Drag returns to zero above the surface, so a body that bobs up falls freely again.
        body.drag = 0f;
      }
    }
	}
}
