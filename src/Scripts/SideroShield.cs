/*
 * Each frame, destroys this shield once its SideroRef is dead or missing, or the game reaches a
 * victory or defeat pan, first turning off troop bullet immunity and resetting SideroRef's
 * protection flags and speed to standard.
 */
using UnityEngine;

public class SideroShield : MonoBehaviour {
	private SideroScript _sideroRef;
	public SideroScript SideroRef {
		get {
			return _sideroRef;
		}
		set {
			_sideroRef = value;
		}
	}
	bool IsSideroDead() {
		// An unassigned reference counts as dead, so a shield whose SideroRef was never set
		// vanishes on its first update.
		if (SideroRef == null) {
			return true;
		}
		return SideroRef.IsDead;
	}
	void Update () {
		bool isVictoryPan = MainGameController.GameState == MainGameState.VictoryPan;
		bool isDefeatPan = MainGameController.GameState == MainGameState.DefeatPan;
		bool shouldVanish = IsSideroDead() || isVictoryPan || isDefeatPan;
		if (shouldVanish) {
			TroopScript.ImmuneToBullets = false;
			if (SideroRef != null) {
				SideroRef.BounceProtect = false;
				SideroRef.ShotProtect = false;
				SideroRef.UseSpeed = SideroRef.StandardSpeed;
			}
			Destroy(gameObject);
		}
	}
}
