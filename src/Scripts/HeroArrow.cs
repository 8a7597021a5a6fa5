using UnityEngine;

// The compass arrow under the hero; HeroScript turns it towards pointTowards, where a troop waits.
public class HeroArrow : MonoBehaviour
{
	[HideInInspector]
	public Vector3 pointTowards;
}
