using UnityEngine;
using System.Collections.Generic;

// A troop: it waits to be collected, follows the hero's tail, and is sent out to attack the defenses.
public class TroopScript : MonoBehaviour
{
	// set by Sidero's shield: no troop takes damage while it is up
	public static bool ImmuneToBullets = false;

	[HideInInspector]
	public TroopState state = TroopState.NotCollected;
	public bool isTheBeserker;
	[HideInInspector]
	public bool NeverDespawn;
	// towers pick the troop with the highest priority in range
	public int Priority;
	// a troop that dies may come back as a wight (NekRow's passive); a wight does not
	public bool Wightable = true;

	public float MaxHealth = 1f;
	public float Health = 1f;
	public float DamagePerSecond = 1f;
	public float AttackSpeed = 4f;
	public float AttacksPerSecond = 1f;
	[HideInInspector]
	public int level;

	// the troop's weapon: a Projectile or an UnguidedProjectile fired at the defense, or none to hit it directly
	public GameObject projectile;
	public AudioClip pickUpSound;
	public float despawnTime = 20f;
	public float hitRange = 1.5f;

	private List<Vector3> pathToFollow = new List<Vector3>();
	private Defenses target;
	private float attackTimer;
	private float uncollectedTime;

	void Awake()
	{
		MainGameController.Controller.HandleParticleSpawn(ParticleType.MinionSpawn, transform.position);
		HeroScript.SpawnArrow(transform.position);
	}

	void Update()
	{
		if (MainGameController.GameState != MainGameState.InMotion)
			return;
		if (state == TroopState.NotCollected)
		{
			uncollectedTime += Time.deltaTime;
			if (uncollectedTime >= despawnTime && !NeverDespawn)
			{
				StatContainer.AddTroopsMissed();
				HeroScript.DespawnArrow(transform.position);
				Destroy(gameObject);
			}
		}
		else if (state == TroopState.Attacking)
		{
			FollowPathToAttack();
		}
		else if (state == TroopState.Hitting)
		{
			HitTarget();
		}
	}

	public void PickUp(bool playSound)
	{
		state = TroopState.InLine;
		HeroScript.DespawnArrow(transform.position);
		if (playSound)
			SoundTool.PlaySound(pickUpSound, false);
		if (TutorialHandler.OnTutorial)
			TutorialHandler.TroopListen++;
		if (isTheBeserker)
			ForceAttack();
	}

	// the hero finished a step: the troop stands on its place in the tail
	public void CompleteMove(Vector3 position, Vector3 direction)
	{
		transform.position = position;
		Face(direction);
	}

	// the hero moved on: the troop walks after it towards its place in the tail
	public void MoveAlong(Vector3 position, Vector3 direction, float distance)
	{
		transform.position = Vector3.MoveTowards(transform.position, position, distance * 2f);
		Face(direction);
	}

	// it leaves the tail and waits where it stands to be collected again
	public void Scatter()
	{
		state = TroopState.NotCollected;
		uncollectedTime = 0;
		HeroScript.SpawnArrow(transform.position);
	}

	// from the tail to the attack; false when there is nothing to go to
	public bool SendOut()
	{
		pathToFollow = PathFinding.GetPath(transform.position);
		if (pathToFollow.Count == 0 && !PathFinding.NearObject(transform.position, hitRange))
			return false;
		state = TroopState.Attacking;
		MainGameController.Controller.fightingEggs.Add(this);
		return true;
	}

	// a wight goes straight to the attack
	public void ForceAttack()
	{
		HeroScript.DespawnArrow(transform.position);
		SendOut();
	}

	public void TakeDamage(float amount)
	{
		if (ImmuneToBullets || Health <= 0)
			return;
		Health -= amount;
		if (Health <= 0)
			Die();
	}

	void Die()
	{
		MainGameController.Controller.fightingEggs.Remove(this);
		StatContainer.AddTroopsFallen();
		MainGameController.Controller.HandleParticleSpawn(ParticleType.MinionDeath, transform.position);
		MainGameController.Controller.SpawnPassiveWight(Wightable, transform.position);
		Destroy(gameObject);
	}

	void FollowPathToAttack()
	{
		if (pathToFollow.Count == 0)
		{
			state = TroopState.Hitting;
			target = PathFinding.NearObject(transform.position, hitRange);
			return;
		}
		Face(pathToFollow[0] - transform.position);
		transform.position = Vector3.MoveTowards(transform.position, pathToFollow[0], Time.deltaTime * AttackSpeed);
		if (transform.position == pathToFollow[0])
			pathToFollow.RemoveAt(0);
	}

	void HitTarget()
	{
		if (!target)
		{
			// the defense fell: go on to the next one
			pathToFollow = PathFinding.GetPath(transform.position);
			target = PathFinding.NearObject(transform.position, hitRange);
			if (pathToFollow.Count > 0)
				state = TroopState.Attacking;
			return;
		}
		Face(target.transform.position - transform.position);
		attackTimer += Time.deltaTime;
		if (attackTimer < 1f / AttacksPerSecond)
			return;
		attackTimer = 0;
		float damage = DamagePerSecond / AttacksPerSecond;
		if (!projectile)
		{
			target.TakeDamage(damage);
			return;
		}
		GameObject shot = (GameObject)Instantiate(projectile, transform.position + Vector3.up * 0.5f, Quaternion.identity);
		Projectile guided = shot.GetComponent<Projectile>();
		if (guided)
		{
			guided.defTarget = target;
			guided.damageAmount = damage;
		}
		UnguidedProjectile unguided = shot.GetComponent<UnguidedProjectile>();
		if (unguided)
		{
			shot.transform.LookAt(target.transform.position + Vector3.up * 0.5f);
			unguided.damage = damage;
		}
	}

	void Face(Vector3 direction)
	{
		if (direction != Vector3.zero)
			transform.rotation = Quaternion.Euler(0, Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0);
	}
}
