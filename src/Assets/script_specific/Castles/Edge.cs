/*
 * When DoReplace is called, fires the "bump" trigger on a child Animator and, if doReplace is set,
 * spawns the replacement prefab at this object's position and rotation and then removes this
 * object.
 */
using UnityEngine;
using System.Collections;

public class Edge : MonoBehaviour
{
	public bool safety;
	public bool doReplace;
	public GameObject replacement;
	private Animator anim;
	
	public void DoReplace()
	{
		if (!anim)
		{
			anim = GetComponentInChildren<Animator>();
		}
		if (anim)
		{
			anim.enabled = true;
			anim.SetTrigger("bump");
		}
		if (doReplace)
		{
			Instantiate(replacement, transform.position, Quaternion.Euler(transform.eulerAngles));
			StartCoroutine(VanishAfterDelay());
		}
	}
	
	IEnumerator VanishAfterDelay ()
	{
		Collider col = GetComponent<Collider> ();
		col.enabled = false;
		// The countdown only runs while the game is InMotion, so pausing also pauses the removal.
		float delay = 0.6f;
		while (delay > 0)
		{
			if (MainGameController.GameState == MainGameState.InMotion)
			{
				delay -= Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}
		
		Destroy (gameObject);
	}
}
