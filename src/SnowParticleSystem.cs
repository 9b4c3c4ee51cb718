/*
 * Keeps the snow object hovering Y_OFFSET above the player and VIEW_OFFSET ahead along the
 * player's flattened facing. The object is removed if no player is set or quality is 3. After the
 * player disappears, it follows the "Male_Hips" of a DeadPlayer-tagged object, or else parks above
 * the last known position and stops updating.
 */
using System;
using UnityEngine;

public class SnowParticleSystem : MonoBehaviour
{
    public Transform Player;
    public float Y_OFFSET = 100f;
    public float VIEW_OFFSET = 50f;

    private Vector3 m_lastPlayerPos = Vector3.zero;

    void Start()
    {
        if (Player == null)
        {
            Debug.LogError("Player is not set!");
            Destroy(gameObject);
            return;
        }

        if (GUIMainMenu.Quality == 3)
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Player == null)
        {
            //player is dead
            GameObject go = GameObject.FindGameObjectWithTag("DeadPlayer");
            if (go != null)
            {
                Player = go.transform.FindChild("Male_Hips");
                // This shrinks the look-ahead each time a body is picked up, for example from 50
                // to 12.5.
                VIEW_OFFSET *= 0.25f;
            }
            else
            {
                // With no body to follow, only this script is removed; the snow object stays in
                // place above the last position.
                transform.position = m_lastPlayerPos + Vector3.up * Y_OFFSET;
                Destroy(this);
                return;
            }
        }

        m_lastPlayerPos = Player.position;

        Vector3 direction = Player.forward;
        // Zeroing y keeps the offset horizontal. With the defaults, a player at the origin facing
        // +z puts the snow at (0, 100, 50).
        direction.y = 0f;
        direction.Normalize();

        transform.position = m_lastPlayerPos + direction * VIEW_OFFSET + Vector3.up * Y_OFFSET;
    }
}
