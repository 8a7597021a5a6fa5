/*
 * Sets up a hero that gains speed each time its shot or bounce protection triggers, up to three
 * levels, and shows or hides its heads to match the level. Its active plays an animation and
 * sound, then after 0.1 seconds of in-motion time spawns a damaging spit that follows the hero for
 * one further second. SetCustom must run first so the speed step and head list are ready.
 */
using UnityEngine;
using System.Collections;

public class HydrexzScript : HeroScript {

	public GameObject HydrexzActiveSpit;
	public AudioClip HydrexzActive;
	HydrexzHead[] Heads;
	float speedPerLevel = 1;
	float totalSpeed = 1;
	int speedLevel = 0;

	public override void SetCustom() {
		shotProtect = true;
		bounceProtect = true;
		speedLevel = 0;
		// The passive values are percentages turned into a fraction, e.g. base 10, scaling 5,
		// level 2 gives 0.2 per level.
		speedPerLevel = (MainGameController.PlayHeroData.PassiveBaseValue + Level * MainGameController.PlayHeroData.PassiveScalingValue) / 100;
		useSpeed = standardSpeed;
		Heads = GetComponentsInChildren<HydrexzHead>();
		foreach (HydrexzHead head in Heads) {
			head.gameObject.SetActive(true);
		}
		tailGap = 1;
	}

	protected override void UseAbility() {
		StartCoroutine(FireActiveAfterDelay ());
	}

	//quick delay for animation
	IEnumerator FireActiveAfterDelay() {
		float delay = 0.1f;
		anim.SetTrigger("shortAbility");
		SoundTool.PlaySound(HydrexzActive, false);
		while (delay > 0) {
			if (MainGameController.GameState == MainGameState.InMotion) {
				delay -= Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}
		// Only the hero's y rotation is copied, so the spit stays level.
		HydrexBarf spit = ((GameObject)Instantiate(HydrexzActiveSpit, transform.position, Quaternion.Euler(new Vector3(0, transform.eulerAngles.y, 0)))).GetComponent<HydrexBarf>();
		spit.follow = transform;
		spit.totalDamage = MainGameController.PlayHeroData.ActiveBaseValue + Level * MainGameController.PlayHeroData.ActiveScalingValue;
		delay = 1f;
		while (delay > 0) {
			if (MainGameController.GameState == MainGameState.InMotion) {
				delay -= Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}
		Destroy(spit.gameObject);
	}
	protected override void BounceProtectFunc()
	{
		HandleSpeedUp();
	}
	protected override void ShotProtectFunc()
	{
		HandleSpeedUp();
	}
	private void HandleSpeedUp() {
		speedLevel = Mathf.Min(3, speedLevel + 1);
		// Each level above the first shrinks the step by 0.05, e.g. step 0.2 gives 1.2x, 1.3x,
		// then 1.3x speed at levels one to three.
		totalSpeed = standardSpeed * (1 + speedLevel * (speedPerLevel - 0.05f * (speedLevel - 1)));
		useSpeed = totalSpeed;
		foreach (HydrexzHead head in Heads) {
			// A head whose switch list is too short for the current level is hidden.
			if (head.OnSwitches.Count > speedLevel) {
				head.gameObject.SetActive(head.OnSwitches[speedLevel]);
			} else {
				head.gameObject.SetActive(false);
			}
		}
	}
}
