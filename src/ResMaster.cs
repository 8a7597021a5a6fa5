using UnityEngine;

// Values that depend on the screen the game runs on.
public static class ResMaster
{
	// where the main menu shows the hero model: in front of the menu camera, at the hero info panel on the lower left
	public static Vector3 HeroLocation = new Vector3(-5.5f, -3f, 0f);

	// how far, in pixels, a touch must move to count as a swipe
	public static float SwipeSensitivity
	{
		get
		{
			return 5f * FoilDraw.aspectPercentage;
		}
	}

	// how far the camera may pull out while troops attack
	public static float MaxResPullout = 14f;
}
