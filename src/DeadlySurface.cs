/*
 * Makes this object deadly to the player. A trigger or collision whose root object is the
 * Player-tagged object sends OnPlayerCollision to the player and plays a hit sound through the
 * main camera.
 */
using UnityEngine;

public class DeadlySurface : MonoBehaviour
{
    private GameObject m_player = null;

    void Start()
    {
        m_player = GameObject.FindWithTag("Player");
    }

    void OnTriggerEnter(Collider other)
    {
        collide(other.gameObject);
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        collide(collisionInfo.gameObject);
    }

    private void collide(GameObject pGo)
    {
        // Comparing root objects lets any child collider of the player count as a hit.
        if (m_player != null && UtilityGameObject.FindRootParent(pGo) == m_player)
        {
            m_player.SendMessage("OnPlayerCollision");
            Camera.main.audio.PlayOneShot((AudioClip)Resources.Load("Sound/Misc/37215__Sample_Author__Ba_da_dum"), 0.275f);
        }
    }
}
