/*
 * Runs a tower or castle whose health, damage, fire rate, texture and model scale all follow its
 * Strength level. While the game is in motion it shoots projectiles at enemies in range, drains
 * pending poison as damage, shows a screen-space health bar once damaged, and on reaching zero
 * health leaves rubble, spawns bonuses and frees its floor in PathFinding. Awake fixes the
 * footprint and counts castles before Start sets health and visuals. Each FixedUpdate checks
 * health and death first and then handles firing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Defenses : MonoBehaviour
{
	public GameObject Rubble;
	public bool isCastle;
	private GraphicItem healthBar;
	private GraphicItem healthBarBack;
	
	public GameObject projectile;
	
	/// <summary>
	/// Percentage slow shared by every defense: the firing countdown runs at (100 - AttackSlow)/100
	/// speed, so 25 gives 75% speed and 100 stops the countdown.
	/// </summary>
	public static float AttackSlow = 0f;
	
	[HideInInspector]
	public float Health = 4f;
	
	public int Strength;
	
	public int width = 2;
	public int height = 2;
	
	public float range = 5f;
	public float damageBase = 1f;
	public float damageScaling = 0.5f;
	public float attacksperSecondBase = 1f;
	public float attacksPerSecondScaling = 0.2f;
	
	public AudioClip destroySound;
	public AudioClip fireSound;
	
	public float MaxHealth = 4f;
	public float MaxHealthScaling = 4f;
	
	/// <summary>
	/// Seconds until the next shot. It only counts down while fightingEggs is non-empty, so the
	/// first shot comes about one second after fighting starts.
	/// </summary>
	private float currentDelay = 1f;
	
	public List<Texture2D> MainLevelTextures;
	/// <summary>
	/// Model scale in percent per Strength level, so 150 scales enabled axes by 1.5.
	/// </summary>
	public List<float> ScalesPerLevel;
	
	public bool ZScales = true;
	public bool YScales = true;
	public bool XScales = true;
	
	/// <summary>
	/// Poison damage still to be applied, drained by ManageHealth at 12 per second.
	/// </summary>
	public float poisonTotal = 0f;
	
	void Start ()
	{
		// With the defaults of 4 and 4 and Strength 2, MaxHealth becomes 4 + 4*2 = 12, and the
		// building starts at full health.
		MaxHealth += MaxHealthScaling*(float)Strength;
		Health = MaxHealth;
		FitScaling();
		TowerWarning tw = GetComponentInChildren<TowerWarning>();
		if (tw)
		{
			tw.range = range;
		}
	}
	
	void Awake()
	{
		// At a rounded yaw of 0 or 180, width and height swap. Other yaws keep them as set. Die
		// later passes them to PathFinding.Reclaim.
		if (Mathf.RoundToInt(transform.eulerAngles.y) == 0 || Mathf.RoundToInt(transform.eulerAngles.y) == 180)
		{
			if (width != height)
			{
				int tempInt = height;
				height = width;
				width = tempInt;
			}
		}
		if (isCastle)
		{
			// Balanced by the decrement in Die, so CastlesAlive counts castles that have woken but
			// not yet died.
			MainGameController.CastlesAlive++;
		}
	}
	
	public void FitScaling()
	{
		MeshRenderer[] shapeRends = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer rend in shapeRends)
		{
			if (!rend.gameObject.name.Contains("Shadow") && !rend.gameObject.name.Contains("Warning"))
			{
		    	// A Strength past the end of the list uses the last texture. An empty list leaves
		    	// the material's texture alone.
		    	if (MainLevelTextures.Count > Strength)
			   	{
			    	rend.material.mainTexture = MainLevelTextures[Strength];
		    	}              
		    	else if (MainLevelTextures.Count > 0)
		    	{
		        	rend.material.mainTexture = MainLevelTextures[MainLevelTextures.Count - 1];
		    	}
		    	else
		    	{
		    	}
		    }
		
			// Sits inside the renderer loop, so the first child's scale is set once per renderer,
			// each time to the same value. If there are no MeshRenderers, it is never set.
			// Example: ScalesPerLevel [100,150] with Strength 5 uses 150.
			if (ScalesPerLevel.Count > Strength)
			{
			    transform.GetChild(0).localScale = new Vector3(XScales ? (ScalesPerLevel[Strength] / 100f) : 1f, YScales ? (ScalesPerLevel[Strength] / 100f) : 1f, ZScales ? (ScalesPerLevel[Strength] / 100f) : 1f);
			}              
			else if (ScalesPerLevel.Count > 0)
			{
			    transform.GetChild(0).localScale = new Vector3(XScales ? (ScalesPerLevel[ScalesPerLevel.Count - 1] / 100f) : 1f, YScales ? (ScalesPerLevel[ScalesPerLevel.Count - 1] / 100f) : 1f, ZScales ? (ScalesPerLevel[ScalesPerLevel.Count - 1] / 100f) : 1f);
			}
			else
			{
			} //use default scaling
		}
	}
	
	public void NowSpin()
	{
		if (isCastle)
		{
			transform.GetChild(0).LookAt(MainGameController.NoY(HeroScript.CurrentHero.transform.position));
		}
	}
	
	void Update ()
	{
		ManageHealthDraws();
	}
	
	void FixedUpdate ()
	{
		if (MainGameController.GameState == MainGameState.InMotion)
		{
			ManageHealth();
			ManageFiring();
		}
	}
	
	void ManageFiring ()
	{
		if (projectile && MainGameController.Controller.fightingEggs.Count > 0)
		{
			currentDelay -= Time.deltaTime*(100f-Defenses.AttackSlow)/100f;
			if (currentDelay <= 0)
			{
				if (MainGameController.Controller.fightingEggs.Count > 0)
				{
					HeroScript heroTarg = null;
					TroopScript troopTarg = null;
					// Among troops within range, keeps the one with the highest Priority. On a
					// tie, the earlier troop in the list stays.
					foreach (TroopScript ts in MainGameController.Controller.fightingEggs)
					{
						if (!troopTarg || ts.Priority > troopTarg.Priority)
						{
							if (Vector3.Distance(transform.position, ts.transform.position) <= range)
							{
								troopTarg = ts;
							}
						}
					}
					if (Vector3.Distance(transform.position, HeroScript.CurrentHero.transform.position) <= range ) 
					{
						// Clearing the troop means a shot fires at most one projectile, aimed at
						// either the hero or a troop.
						troopTarg = null; //hero in range takes priority over troops
						heroTarg = HeroScript.CurrentHero;
					}
					if (heroTarg)
					{
						Projectile newProjectile = ((GameObject)Instantiate(projectile, transform.position+Vector3.up*1.2f, Quaternion.identity)).GetComponent<Projectile>();
						newProjectile.transform.LookAt(heroTarg.transform.position);
						newProjectile.heroTarget = heroTarg;
						newProjectile.damageAmount = damageBase+damageScaling*Strength;
						FireAnimation(heroTarg.transform.position);
						if (fireSound)
						{
							SoundTool.PlaySound(fireSound, false);
						}
					}
					
					if (troopTarg)
					{
						Projectile newProjectile = ((GameObject)Instantiate(projectile, transform.position+Vector3.up*1.2f, Quaternion.identity)).GetComponent<Projectile>();
						newProjectile.troopTarget = troopTarg;
						newProjectile.damageAmount = damageBase+damageScaling*Strength;
						FireAnimation(troopTarg.transform.position);
						if (fireSound)
						{
							SoundTool.PlaySound(fireSound, false);
						}
					}
				}
				// The delay resets after every countdown, even if nothing was in range. Example:
				// base 1 plus 0.2 times Strength 5 gives 2 attacks a second, so 0.5s, and the
				// 0.8–1.2 jitter makes it 0.4–0.6s.
				currentDelay = 1f/(attacksperSecondBase+attacksPerSecondScaling*Strength)*(UnityEngine.Random.Range(0.8f, 1.2f));
			}
		}
	}
	
	void ManageHealth ()
	{
		if (poisonTotal > 0)
		{
			// The drain is capped at what remains, so poisonTotal never goes negative. At a 0.02s
			// fixed step, each tick removes 0.24.
			float poisonRemoved = Mathf.Min(Time.deltaTime*12f, poisonTotal); //time * dps removed;
			poisonTotal -= poisonRemoved;
			TakeDamage(poisonRemoved);
		}
		if (Health <= 0)
		{
			Die();
		}
	}
	
	void ManageHealthDraws()
	{
		if (MainGameController.GameState == MainGameState.InMotion)
		{
			if (Health < MaxHealth)
			{
				// Bar size is 54x18 scaled by aspectPercentage. Its y of 2.25 is used as a
				// world-space height above the building.
				Rect barRect = new Rect(0f, 2.25f, 54f*FoilDraw.aspectPercentage, 18f*FoilDraw.aspectPercentage);
				if (!healthBarBack)
				{
					healthBarBack = FoilDraw.Box(new Rect(0,0,0,0), new Color(0f,0f,0f,0.6f), string.Empty, 2, false);
				}
				Vector3 screenPoint = MainGameController.MainCamera.WorldToScreenPoint(transform.position+new Vector3(0f,barRect.y,0f));	
				// WorldToScreenPoint measures y from the bottom, and this flips it to measure from
				// the top for the bar Rects.
				screenPoint.y = MainGameController.MainCamera.pixelHeight-screenPoint.y;
				healthBarBack.Location = new Rect(screenPoint.x - barRect.width/2f, screenPoint.y - barRect.height/2f, barRect.width, barRect.height);
				
				if (!healthBar)
				{
					healthBar = FoilDraw.Box(new Rect(0,0,0,0), new Color(0.3f,0.3f,1f), string.Empty, 1, false);
				}
				// Health is clamped at 0 so overkill can't give a negative width. Example: 3 of 12
				// health fills a quarter of the backing box.
				healthBar.Location = new Rect(healthBarBack.Location.x, healthBarBack.Location.y, healthBarBack.Location.width*(Mathf.Max(Health,0)/MaxHealth), healthBarBack.Location.height);
				
				healthBarBack.gameObject.SetActive(true);
				healthBar.gameObject.SetActive(true);
			}
			else
			{
				if (healthBarBack)
				{
					healthBarBack.gameObject.SetActive(false);
				}
				if (healthBar)
				{
					healthBar.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			if (healthBarBack)
			{
				healthBarBack.gameObject.SetActive(false);
			}
			if (healthBar)
			{
				healthBar.gameObject.SetActive(false);
			}
		}
	}
	
	void Die ()
	{
		// Disabling stops Update and FixedUpdate, so Die does not run again before the
		// end-of-frame Destroy and CastlesAlive drops only once.
		enabled = false;
		if (Rubble)
		{
			Instantiate(Rubble, transform.position, Quaternion.Euler(transform.eulerAngles));
		}
		if (isCastle)
		{
			MainGameController.lastCastle = transform.position;
			MainGameController.CastlesAlive--;
			// Destroying the final castle spawns no bonus, other castles spawn three, and
			// non-castle buildings spawn one.
			if (MainGameController.CastlesAlive > 0)
			{
				MainGameController.SpawnBonus();
				MainGameController.SpawnBonus();
				MainGameController.SpawnBonus();
			}
		}
		else
		{
			MainGameController.SpawnBonus();
		}
		if (destroySound)
		{
			SoundTool.PlaySound(destroySound, false);
		}
		MainGameController.Controller.Shakes+= 1;
		// Returns the width-by-height footprint to open floor and flags the last path as invalid.
		PathFinding.Reclaim(transform.position, width, height, PathFinding.OPENFLOOR);
		Instantiate(MainGameController.Controller.TowerDeath, transform.position, Quaternion.identity);
		if (healthBar)
		{
			Destroy(healthBar.gameObject);
		}
		if (healthBarBack)
		{
			Destroy(healthBarBack.gameObject);
		}
		PathFinding.lastPathInvalid = true;
		StatContainer.AddBuildingsDestroyed();
		Destroy(gameObject);
	}
	
	/// <summary>
	/// This does not check for death. A building at zero or below dies in the next FixedUpdate
	/// while the game is in motion.
	/// </summary>
	public void TakeDamage(float amount)
	{
		Health -= amount;
		StatContainer.AddBuildingsDamage(amount);
	}
	
	/// <summary>
	/// Empty hook called with the target's position on every shot.
	/// </summary>
	protected virtual void FireAnimation(Vector3 target)
	{
	}
}
