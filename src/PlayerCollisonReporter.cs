/*
 * Makes this object's collider ignore physical contact with every collider under the Player-tagged
 * object. Any trigger entry is then forwarded to the player as an OnPlayerCollision message.
 */
using UnityEngine;

public class PlayerCollisonReporter : MonoBehaviour {

	private GameObject m_player;

	private void Start()
	{
		m_player = GameObject.FindWithTag("Player");
		if (m_player == null) {
			Debug.LogWarning("PlayerCollisonReporter: PlayerController is not found!");
			return;
		}
		Collider[] cols = m_player.GetComponentsInChildren<Collider>();
		foreach (Collider c in cols) {
			// This skips a self-pair in case this collider is itself one of the player's
			// colliders.
			if (gameObject.collider != c) {
				Physics.IgnoreCollision(gameObject.collider, c);
			}
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (m_player != null) {
			m_player.SendMessage("OnPlayerCollision");
		}
	}
}
