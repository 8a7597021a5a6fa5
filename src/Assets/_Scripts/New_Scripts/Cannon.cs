/*
 * Rotates a cannon toward its target on each shot: the first child with an Animator is found once
 * and cached, gets the fire trigger, its parent is yawed toward the target, and the controller's
 * shake counter goes up.
 */
using UnityEngine;

public class Cannon : Defenses
{
	GameObject cannonBase;
	private Animator anim;
	protected override void FireAnimation(Vector3 target)
	{
        if (!cannonBase)//lazy load
        {
        	foreach (Transform child in this.gameObject.GetComponentsInChildren<Transform>())
        	{
        	    if (child.GetComponent<Animator>())
        	    {
        	        cannonBase = child.gameObject;
        	        anim = child.GetComponent<Animator>();
        	        break;
        	    }
        	}
        }
        anim.SetTrigger("fire");

		Vector3 facingDir =target - this.transform.position;
		// Atan2(x, z) gives a heading measured from +Z; a target straight along +X gives 90, so
		// the parent ends at yaw 0 after the -90 offset.
		float angle = Mathf.Atan2(facingDir.x, facingDir.z) * Mathf.Rad2Deg; //face up
		cannonBase.transform.parent.rotation = Quaternion.Euler(0, angle-90, 0);
        MainGameController.Controller.Shakes++;
	}
}
