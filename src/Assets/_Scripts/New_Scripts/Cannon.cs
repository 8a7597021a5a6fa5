using UnityEngine;

public class Cannon : Defenses
{
	GameObject cannonBase;
	private Animator anim;
	protected override void FireAnimation(Vector3 target)
	{
        if (!cannonBase)//lazy load
        {
        	foreach (Transform objy in this.gameObject.GetComponentsInChildren<Transform>())
        	{
        	    if (objy.GetComponent<Animator>())
        	    {
        	        cannonBase = objy.gameObject;
        	        anim = objy.GetComponent<Animator>();
        	        break;
        	    }
        	}
        }
        anim.SetTrigger("fire");

		Vector3 facingDir =target - this.transform.position;
		float angle = Mathf.Atan2(facingDir.x, facingDir.z) * Mathf.Rad2Deg; //face up
		cannonBase.transform.parent.rotation = Quaternion.Euler(0, angle-90, 0);
        MainGameController.Controller.Shakes++;
	}
}
