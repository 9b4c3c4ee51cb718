/*
 * Loops the attached animation. While it plays, the object's local position and rotation are reset
 * each frame to the values from Awake, so the animation cannot move it away.
 */
using UnityEngine;

public class PedestrianAnimationController : MonoBehaviour
{
    Vector3 m_origLocalPos;
    Quaternion m_origLocalRot;

    void Awake()
    {
        m_origLocalPos = transform.localPosition;
        m_origLocalRot = transform.localRotation;
    }

	void Start ()
    {
        animation.wrapMode = WrapMode.Loop;
	    if (!animation.isPlaying)
        {
            animation.Play();
        }
	}
	
	void Update () {
	    if (animation.isPlaying)
        {
            transform.localPosition = m_origLocalPos;
            transform.localRotation = m_origLocalRot;
        }
	}
}
