/*
 * Follows its target transform, sets the poison of defenses it touches while the game is in
 * motion, and removes itself on VictoryPan.
 */
using UnityEngine;

public class HydrexBarf : MonoBehaviour {
	public Transform follow;
	public float totalDamage = 1;

	private void OnTriggerStay(Collider col) {
		if (MainGameController.GameState == MainGameState.InMotion) {
			if (col.gameObject.CompareTag("Defense")) {
				Defenses def = col.gameObject.GetComponent<Defenses>();
				// Assigning rather than adding means staying in contact never stacks poison.
				def.poisonTotal = totalDamage;
			}
		}
	}

	private void Update() {
		if (follow) {
			transform.position = follow.transform.position;
			transform.eulerAngles = follow.transform.eulerAngles;
		}
		if (MainGameController.GameState == MainGameState.VictoryPan) {
			Destroy(gameObject);
		}
	}
}
