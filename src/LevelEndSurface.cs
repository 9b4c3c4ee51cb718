/*
 * Finishes the level when the player's hierarchy collides with this object. It sets the player to
 * LevelEnd, tells GUILevel, almost halts game time and plays this object's audio.
 */
using UnityEngine;

public class LevelEndSurface : MonoBehaviour
{
    private GameObject m_player = null;

    void Start()
    {
        m_player = GameObject.FindWithTag("Player");
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        // Collisions are ignored once GUILevel reports the time is out.
        if (m_player != null && !GUILevel.IsTimeOut())
        {
            if (UtilityGameObject.FindRootParent(collisionInfo.gameObject) == m_player)
            {
                m_player.GetComponent<PlayerController>().SetState(PlayerState.LevelEnd);
                GUILevel.EndLevel();
                // Game time is slowed to almost nothing rather than set to zero.
                Time.timeScale = 0.000000001f;
                if (audio != null)
                {
                    audio.Play();
                }
                else
                {
                    Debug.LogError("LevelEndSurface: owner game object has no sound source attached!");
                }
            }
        }
    }
}
