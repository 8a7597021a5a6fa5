/*
 * Slowly spins the skybox about Y at 2 degrees per second, but only while game animation is
 * enabled.
 */
using UnityEngine;

public class SkyBox : MonoBehaviour
{    
	private bool doRotate;

	void Update ()
	{
		doRotate = MainGameController.isGameAnimEnabled();
	}

	void FixedUpdate ()
	{
		if (doRotate)
		{
			transform.Rotate(new Vector3(0f,Time.deltaTime*-2f,0f));
		}
	}
}
