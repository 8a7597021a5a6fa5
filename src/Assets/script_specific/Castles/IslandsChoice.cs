/*
 * Keeps one of the first four children active, chosen at random, and deactivates the other three.
 */
using UnityEngine;

public class IslandsChoice : MonoBehaviour
{
	void Start ()
	{
		int iToSpawn = Random.Range(0, 4);
		for (int i = 0; i < 4; i++)
		{
			if (iToSpawn != i)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}
}
