/*
 * Enables wights for this hero, and its active spawns active wights after a 0.9 second in-motion
 * delay.
 */
using UnityEngine;
using System.Collections;

public class NekRowScript : HeroScript {

	public AudioClip NekRowActive;

	public override void SetCustom() {
		DoWights = true;
	}

	protected override void UseAbility() {
		StartCoroutine(FireActiveAfterDelay ());
	}
	
	//quick delay for animation
	IEnumerator FireActiveAfterDelay() {
		float delay = 0.9f;
		anim.SetTrigger("shortAbility");
		SoundTool.PlaySound(NekRowActive, false);
		while (delay > 0) {
			if (MainGameController.GameState == MainGameState.InMotion) {
				delay -= Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}
		// Each value is cast to int before combining, so fractions are dropped separately.
		int amount = (int)MainGameController.PlayHeroData.ActiveBaseValue + Level * (int)MainGameController.PlayHeroData.ActiveScalingValue;
		MainGameController.Controller.SpawnActiveWight(amount);
	}
}
