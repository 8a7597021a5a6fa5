/*
 * Turns the object to face the main camera on every physics step.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{	
	void FixedUpdate ()
    {
        transform.LookAt(MainGameController.MainCamera.transform);
	}
}
