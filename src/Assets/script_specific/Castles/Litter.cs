/*
 * Randomizes a piece of litter when it spawns: Awake turns it by a random multiple of 90 degrees
 * about Y, and Start keeps one random child of the first child and destroys the rest.
 */
using UnityEngine;

public class Litter : MonoBehaviour
{
	public GameObject litter;
	
	void Start ()
	{
		int iChildren = transform.GetChild(0).childCount;
		int itoKeep = UnityEngine.Random.Range(0, iChildren);
		for (int i = iChildren; i > 0; i--)
		{
			if (i-1 != itoKeep)
			{
			    Destroy(transform.GetChild(0).GetChild(i-1).gameObject);
			}
		}
	}
	
	void Awake ()
	{
		transform.eulerAngles = new Vector3(0f,90*UnityEngine.Random.Range(0,4),0f);
	}
	
	public void SpawnCrater ()
	{
		Instantiate(litter, transform.position, Quaternion.Euler(270f, 0f, 0f));
	}
}
