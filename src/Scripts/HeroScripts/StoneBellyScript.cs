/*
 * Sets maintainCount from the passive values, and its active spawns eggs after a 0.9 second
 * in-motion delay.
 */
using UnityEngine;
using System.Collections;

public class StoneBellyScript : HeroScript {

	public AudioClip StoneBellyActive;

	public override void SetCustom() {
		maintainCount = (int)MainGameController.PlayHeroData.PassiveBaseValue + Level * (int)MainGameController.PlayHeroData.PassiveScalingValue;
	}
	
	protected override void UseAbility() {
		StartCoroutine(FireActiveAfterDelay ());
	}
	
	//quick delay for animation
	IEnumerator FireActiveAfterDelay() {
		float delay = 0.9f;
		anim.SetTrigger("shortAbility");
		SoundTool.PlaySound(StoneBellyActive, false);
		while (delay > 0) {
			if (MainGameController.GameState == MainGameState.InMotion) {
				delay -= Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}
		int ii = 0;
		// With base 2, scaling 1 and level 3, this calls SpawnEgg(0) five times; the bound uses
		// int casts and is recomputed each pass.
		while (ii < (int)MainGameController.PlayHeroData.ActiveBaseValue + Level * (int)MainGameController.PlayHeroData.ActiveScalingValue) {
			MainGameController.Controller.SpawnEgg(0);
			ii += 1;
		}
	}
}
