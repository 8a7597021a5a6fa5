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
		if (SideroRef == null) {
			return true;
		}
		return SideroRef.IsDead;
	}
	void Update () {
		bool isu = MainGameController.GameState == MainGameState.VictoryPan;
		bool isd = MainGameController.GameState == MainGameState.DefeatPan;
		bool isv = IsSideroDead() || isu || isd;
		if (isv) {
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
