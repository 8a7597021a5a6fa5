using UnityEngine;

// A troop: collected into the hero's tail, then sent out to attack the defenses.
public class TroopScript : MonoBehaviour
{
	public static bool ImmuneToBullets = false;

	[HideInInspector]
	public TroopState state = TroopState.NotCollected;
	public bool isTheBeserker;
	[HideInInspector]
	public bool NeverDespawn;
	public int Priority;

	public float MaxHealth = 1f;
	public float Health = 1f;
	public float DamagePerSecond = 1f;
	public float AttackSpeed = 4f;
	public float AttacksPerSecond = 1f;
	[HideInInspector]
	public int level;

	public void PickUp(bool playSound) { }
	public void CompleteMove(Vector3 position, Vector3 direction) { }
	public void MoveAlong(Vector3 position, Vector3 direction, float distance) { }
	public void Scatter() { }
	public bool SendOut() { return false; }
	public void TakeDamage(float amount) { }
	public void ForceAttack() { }
}
