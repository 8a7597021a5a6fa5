using UnityEngine;

// An effect that ends itself once it has played.
public class ParticleBuddy : MonoBehaviour
{
	public float timeToLive = 1f;

	void FixedUpdate ()
	{
		if (MainGameController.isGameAnimEnabled())
		{
			timeToLive -= Time.deltaTime;
			if (timeToLive <= 0)
			{
				Destroy(gameObject);
			}
		}
	}
}
