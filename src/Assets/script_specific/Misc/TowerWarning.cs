/*
 * Shows warning lights around a tower based on the current hero's distance. A yellow light fades
 * in over rangefade units beyond range, and a red light replaces it inside range while
 * fightingEggs is not empty. Both lights are hidden when warnings are off or there is no hero.
 */
using UnityEngine;

public class TowerWarning : MonoBehaviour
{
	private GameObject yellowLight;
	private GameObject redLight;
	
	private float baseRange = 4f;
	
	public float range = 7f;
	private float rangefade = 3f;
	
	void Start ()
	{
		yellowLight = transform.GetChild(0).gameObject;
		redLight = transform.GetChild(1).gameObject;
		// The lights are sized for a base range of 4, so a range of 7 scales them by 1.75.
		transform.localScale = Vector3.one * (range/baseRange);
	}
	
	void FixedUpdate ()
	{
		if (SaveContainer.Warnings && HeroScript.CurrentHero)
		{
			float dist = Vector3.Distance(transform.position, HeroScript.CurrentHero.transform.position);
			// With range 7 and rangefade 3, a hero 8.5 units away gives opacity 0.5; at 7 units or
			// closer the opacity is 1.
			float opac = Mathf.Clamp(1f-(dist-range)/rangefade, 0f, 1f);
			if (dist <= range + rangefade)
			{
				if (dist <= range && MainGameController.Controller.fightingEggs.Count > 0)
				{
					yellowLight.gameObject.SetActive(false);
					redLight.gameObject.SetActive(true);
				}
				else
				{
					yellowLight.gameObject.SetActive(true);
					redLight.gameObject.SetActive(false);
					yellowLight.renderer.material.color = new Color(1f,1f,1f,opac);
				}
			}
			else
			{
				yellowLight.gameObject.SetActive(false);
				redLight.gameObject.SetActive(false);
			}
		}
		else
		{
			yellowLight.gameObject.SetActive(false);
			redLight.gameObject.SetActive(false);
		}
	}
}
