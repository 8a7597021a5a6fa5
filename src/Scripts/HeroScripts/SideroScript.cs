/*
 * Gives a hero two timed shields, whose durations SetCustom computes from hero data. The active
 * halts the hero and sets bounce and shot protection, plus bullet immunity on every troop. It then
 * parents a shield to each fighting egg and to itself, and after activeProtectionTime of in-motion
 * time restores speed, clears the flags and destroys the shields. The passive, on attack, sets the
 * same two flags with one self shield for passiveProtectionTime. Both coroutines write the same
 * protection flags and speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SideroScript : HeroScript {
	
	float activeProtectionTime = 4;
	float passiveProtectionTime = 4;

	public GameObject SideroShieldPF;
	List<GameObject> Shields = new List<GameObject>();

	public AudioClip SideroActive;
	
	public override void SetCustom() {
		activeProtectionTime = MainGameController.PlayHeroData.ActiveBaseValue + Level * MainGameController.PlayHeroData.ActiveScalingValue;
		passiveProtectionTime = MainGameController.PlayHeroData.PassiveBaseValue + Level * MainGameController.PlayHeroData.PassiveScalingValue;
	}

	protected override void UseAbility() {
		StartCoroutine(FireActiveAfterDelay ());
	}

	//quick delay for animation
	IEnumerator FireActiveAfterDelay() {
		// The duration comes from SetCustom, so it must have run first.
		float delay = activeProtectionTime;
		anim.SetTrigger("channelAbility");
		useSpeed = 0;
		bounceProtect = true;
		shotProtect = true;
		TroopScript.ImmuneToBullets = true;
		SoundTool.PlaySound(SideroActive, false);
		foreach(TroopScript currTroop in MainGameController.Controller.fightingEggs) {
			GameObject newSideroShieldObj = Instantiate(SideroShieldPF, currTroop.transform.position, Quaternion.identity) as GameObject;
			SideroShield newSideroShieldComp = newSideroShieldObj.GetComponent<SideroShield>();
			// Parenting makes each shield move with its troop, and a shield is destroyed along
			// with its troop.
			newSideroShieldObj.transform.parent = currTroop.transform;
			newSideroShieldComp.SideroRef = this;
			Shields.Add (newSideroShieldObj);
		}
		GameObject newSideroSelfShieldObj = Instantiate(SideroShieldPF, transform.position, Quaternion.identity) as GameObject;
		SideroShield newSideroSelfShieldComp = newSideroSelfShieldObj.GetComponent<SideroShield>();
		newSideroSelfShieldObj.transform.parent = transform;
		newSideroSelfShieldComp.SideroRef = this;
		Shields.Add (newSideroSelfShieldObj);
		while (delay > 0) {
			if (MainGameController.GameState == MainGameState.InMotion) {
				delay -= Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}
		bounceProtect = false;
		shotProtect = false;
		TroopScript.ImmuneToBullets = false;
		useSpeed = standardSpeed;
		// Shields destroyed with their troops compare equal to null in Unity and are skipped.
		for (int ii = Shields.Count; ii > 0; ii--) {
			if (Shields[ii - 1] != null) {
				Destroy (Shields[ii - 1]);
			}
		}
		// Emptied so the next activation does not try to destroy stale entries.
		Shields.Clear();
		anim.SetTrigger("stopChannel");
	}

	protected override void OnAttackPassive() {
		StartCoroutine(DisablePassiveAfterDelay());
	}

	IEnumerator DisablePassiveAfterDelay() {
		float delay = passiveProtectionTime;
		bounceProtect = true;
		shotProtect = true;
		GameObject newSideroSelfShieldObj = Instantiate(SideroShieldPF, transform.position, Quaternion.identity) as GameObject;
		SideroShield newSideroSelfShieldComp = newSideroSelfShieldObj.GetComponent<SideroShield>();
		newSideroSelfShieldObj.transform.parent = transform;
		newSideroSelfShieldComp.SideroRef = this;
		while (delay > 0) {
			if (MainGameController.GameState == MainGameState.InMotion) {
				delay -= Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}
		bounceProtect = false;
		shotProtect = false;
		// Full speed is restored here too, even though this path never changed it.
		useSpeed = standardSpeed;
		if (newSideroSelfShieldObj != null) {
			Destroy(newSideroSelfShieldObj);
		}
	}
}
