/*
 * Static helpers that convert between screen fractions and pixels and that build Rects from
 * min/max edges, from centers, or from relative sizes. The file also holds a small data class for
 * hero portraits.
 */
using UnityEngine;
using System;

public static class Util
{
	public const string GooglePlayLinkToBattleRecruits = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID&hl=en";
	public const string AppleStoreLinkToBattleRecruits = "https://itunes.apple.com/us/app/battle-recruits/idYOUR_APP_ID?mt=8";

	/// <summary>
	/// Counts every value Enum.GetValues returns for the given enum type.
	/// </summary>
	public static int GetEnumCount(Type enumType)
	{
		return Enum.GetValues(enumType).Length;
	}

	/// <summary>
	/// Relative values are fractions of the screen: 0.5 on an 800-pixel-wide screen gives 400.
	/// </summary>
	public static float RelToAbsScreenX(float relX)
	{
		return relX * Screen.width;
	}
	public static float RelToAbsScreenY(float relY)
	{
		return relY * Screen.height;
	}

	/// <summary>
	/// These reverse the Rel conversions; a zero screen size makes the division return infinity or
	/// NaN.
	/// </summary>
	public static float AbsToRelScreenX(float absX)
	{
		return absX/Screen.width;
	}
	public static float AbsToRelScreenY(float absY)
	{
		return absY/Screen.height;
	}

	public static Vector2 RelToAbsScreenPos(float relX, float relY)
	{
		float absX = RelToAbsScreenX(relX);
		float absY = RelToAbsScreenY(relY);
		return new Vector2(absX, absY);
	}

	public static Vector2 AbsToRelScreenPos(float absX, float absY)
	{
		float relX = AbsToRelScreenX(absX);
		float relY = AbsToRelScreenY(absY);
		return new Vector2(relX, relY);
	}

	/// <summary>
	/// Setting the min and max properties moves each edge on its own, so the arguments 10, 20, 30
	/// and 50 give a rect at (10,20) with width 20 and height 30.
	/// </summary>
	public static Rect RectFromMinMax(float xMin, float yMin, float xMax, float yMax)
	{
		return new Rect()
		{
			xMin = xMin,
			yMin = yMin,
			xMax = xMax,
			yMax = yMax
		};
	}

	public static Rect RectFromMinMaxRel(float xMinRel, float yMinRel, float xMaxRel, float yMaxRel)
	{
		Vector2 minAbs = RelToAbsScreenPos (xMinRel, yMinRel);
		Vector2 maxAbs = RelToAbsScreenPos (xMaxRel, yMaxRel);

		return RectFromMinMax (minAbs.x, minAbs.y, maxAbs.x, maxAbs.y);
	}

	/// <summary>
	/// A center of (100,50) with a size of 40 by 20 gives a rect whose corner is at (80,40).
	/// </summary>
	public static Rect RectCenteredAt(float centerX, float centerY, float xLength, float yLength)
	{
		float xMin = centerX - (xLength/2f);
		float yMin = centerY - (yLength/2f);

		return new Rect(xMin, yMin, xLength, yLength);
	}

	/// <summary>
	/// Both the corner and the size are scaled by the screen width and height, so the size is also
	/// given as a fraction of the screen.
	/// </summary>
	public static Rect RectCornerAtRel(float cornerXRel, float cornerYRel, float xLengthRel, float yLengthRel)
	{
		Vector2 cornerAtAbs = RelToAbsScreenPos (cornerXRel, cornerYRel);
		Vector2 lengthAbs = RelToAbsScreenPos (xLengthRel, yLengthRel);
		
		return new Rect (cornerAtAbs.x, cornerAtAbs.y, lengthAbs.x, lengthAbs.y);
	}

	public static Rect RectCenteredAtRel(float centerXRel, float centerYRel, float xLengthRel, float yLengthRel)
	{
		Vector2 centerAtAbs = RelToAbsScreenPos (centerXRel, centerYRel);
		Vector2 lengthAbs = RelToAbsScreenPos (xLengthRel, yLengthRel);

		return RectCenteredAt (centerAtAbs.x, centerAtAbs.y, lengthAbs.x, lengthAbs.y);
	}
}

/// <summary>
/// Holds a portrait's screen rect, its image, its HeroToSet string and its unlocked flag.
/// </summary>
class HeroPortrait
{
    public Rect Position;
    public Texture2D Image;
    public string HeroToSet;
    public bool Unlocked;

    public HeroPortrait(Rect toPosition, Texture2D toImage, string toHeroToSet, bool toUnlocked)
    {
        Position = toPosition;
        Image = toImage;
        HeroToSet = toHeroToSet;
        Unlocked = toUnlocked;
    }
}
