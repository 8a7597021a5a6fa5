/*
 * Keeps settings and campaign progress in PlayerPrefs under keys of the form
 * profile.character.name, using a lazily created singleton component to hold nullable caches. Each
 * static property reads PlayerPrefs only while its cache is null and then serves the cached value,
 * while setters write through to both PlayerPrefs and the cache. Some getters fall back to an
 * older flat key when the new key is absent. SetProfile and Clear null every cache so the next
 * read reloads, and Clear also erases stored prefs.
 */
using UnityEngine;
using System.Linq;

public class SaveContainer : MonoBehaviour
{
	/// <summary>
	/// Single instance, created on the first ThisController call and reused afterwards.
	/// </summary>
	private static SaveContainer _thisController;

	/// <summary>
	/// Prefix of every key; assigning it directly instead of through SetProfile leaves the caches
	/// holding the old profile's values.
	/// </summary>
	public static string CurrentProfile = "Default";

    /// <summary>
    /// Nullable so that null means "not loaded yet" rather than a real value of zero or false.
    /// </summary>
    private float? _BattleGems;

	private bool? _DPad;
	// determines whether D-Pad is enabled or not

	private bool? _Warnings;
	// determines whether in-game popups are enabled or not

	private float? _ZoomLevel;
	// determines zoom level, 10 is the default zoom

	private bool? _ZoomOnAttack;
	// whether or not the camera zooms slightly on attack

	private float? _PlayLevel;
	// What level should the player's campaign play?
    private float? _DeepestLevel;
    // What's the deepest level you've completed?

    public static SaveContainer ThisController()
    {
        // Unity's overloaded equality also treats a destroyed component as null, so a destroyed
        // instance is recreated here.
        if (_thisController == null)
        {
            _thisController = 
				((GameObject) (Instantiate(
					Resources.Load("BattleRecruits/SaveContainer", typeof(GameObject))))).GetComponent<SaveContainer>();
		}

        return _thisController;
    }

    public static bool GetBoolValue(string characterString, string toFetch, bool defaultValue = false, 
		string within = "", string contains = "")
	{
        
		// With key "Default.global.dpad" missing, the fallback is 1 when defaultValue is true;
		// otherwise, if within is set, it is 1 when the string stored under within contains
		// contains, else 0. Only a stored value of exactly 1 yields true, so a stored 2 reads as
		// false.
		return ((PlayerPrefs.GetInt(CurrentProfile + "." + characterString + "." + toFetch, 
			defaultValue ? 1 : 
			within != string.Empty ? 
				PlayerPrefs.GetString(within, string.Empty).Contains(contains) ? 1 : 0 : 0)) == 1)
			? true
			: false;
	}

	public static void SetBoolValue(string characterString, string toFetch, bool toSet)
	{
		PlayerPrefs.SetInt(CurrentProfile + "." + characterString + "." + toFetch, toSet ? 1 : 0);
	}

	public static float GetFloatValue(string characterString, string toFetch, float defaultValue = 0f, string legacy = "")
	{
		// When a legacy key is given, the fallback is the integer stored under that key, or
		// defaultValue truncated to int; e.g. with neither key present BattleGems reads 20.
		return PlayerPrefs.GetFloat(CurrentProfile + "." + characterString + "." + toFetch, legacy != string.Empty ? PlayerPrefs.GetInt(legacy, (int)defaultValue) : defaultValue);
	}

	public static void SetFloatValue(string characterString, string toFetch, float toSet)
	{
        PlayerPrefs.SetFloat(CurrentProfile + "." + characterString + "." + toFetch, toSet);
    }

	public static string GetStringValue(string characterString, string toFetch, string defaultValue)
	{
		return PlayerPrefs.GetString(CurrentProfile + "." + characterString + "." + toFetch, defaultValue);
	}

	public static void SetStringValue(string characterString, string toFetch, string toSet)
	{
		PlayerPrefs.SetString(CurrentProfile + "." + characterString + "." + toFetch, toSet);
	}

	public static float BattleGems
	{
		get
		{
			if (ThisController()._BattleGems == null)
			{
				// The value read here is only cached; the new key is not written until the setter
				// runs.
				ThisController()._BattleGems = GetFloatValue("global", "battlegems", 20, "COMMANDERPOINTS");
			}

			return (float)ThisController()._BattleGems;
		}
		set
		{
            SetFloatValue("global", "battlegems", value);
            ThisController()._BattleGems = value;
		}
	}

	public static bool DPad
	{
		get
		{
			if (ThisController()._DPad == null)
			{
				ThisController()._DPad = GetBoolValue("global", "dpad", false, string.Empty, string.Empty);
			}

            return (bool)ThisController()._DPad;
		}
		set
		{
            SetBoolValue("global", "dpad", value);
            ThisController()._DPad = value;
		}
	}

	public static bool Warnings
	{
		get
		{
			if (ThisController()._Warnings == null)
			{
				ThisController()._Warnings = GetBoolValue("global", "warnings", false, string.Empty, string.Empty);
			}

            return (bool)ThisController()._Warnings;
		}
		set
		{
            SetBoolValue("global", "warnings", value);
            ThisController()._Warnings = value;
		}
	}

	public static float ZoomLevel
	{
		get
		{
			if (ThisController()._ZoomLevel == null)
			{
				ThisController()._ZoomLevel = GetFloatValue("global",
					"zoomlevel",
					10,
					string.Empty);
			}

            return (float)ThisController()._ZoomLevel;
		}
		set
		{
			// Comparing through the getter loads the cache first, so an unchanged value causes no
			// PlayerPrefs write.
			if (value != ZoomLevel)
			{
                SetFloatValue("global", "zoomlevel", value);
                ThisController()._ZoomLevel = value;
			}
        }
		
	}

	public static bool ZoomOnAttack
	{
		get
		{
			if (ThisController()._ZoomOnAttack == null)
			{
				ThisController()._ZoomOnAttack = GetBoolValue("global", "zoomonattack", true, string.Empty, string.Empty);
			}

            return (bool)ThisController()._ZoomOnAttack;
		}
		set
		{
            if (value != ZoomOnAttack)
            {
                SetBoolValue("global", "zoomonattack", value);
                ThisController()._ZoomOnAttack = value;
            }
        }
	}

	public static float PlayLevel
	{
		get
		{
			if (ThisController()._PlayLevel == null)
			{
				ThisController()._PlayLevel = GetFloatValue("global", "playlevel", 1f, "LEVELTOPLAY");
			}

			return (float)ThisController()._PlayLevel;
		}
		set
		{
			// Values below 1 and values equal to the current level are ignored.
			if (value != PlayLevel && value >= 1f)
			{
				SetFloatValue("global", "playlevel", value);
				ThisController()._PlayLevel = value;
			}
            // Runs even when the new value was rejected; e.g. PlayLevel 5 with DeepestLevel 3
            // raises DeepestLevel to 5.
            if (PlayLevel > DeepestLevel)
            {
                DeepestLevel = PlayLevel;
            }
		}
	}

    public static float DeepestLevel
    {
        get
        {
            if (ThisController()._DeepestLevel == null)
            {
                // Without either key the deepest level starts at 0, below the minimum play level
                // of 1.
                ThisController()._DeepestLevel = GetFloatValue("global", "deepestlevel", 0f, "LEVELSDEEP");
            }

            return (float)ThisController()._DeepestLevel;
        }
        set
        {
            if (value != DeepestLevel)
            {
                SetFloatValue("global", "deepestlevel", value);
                ThisController()._DeepestLevel = value;
            }
        }
    }

    public static void Clear()
    {
        ThisController()._BattleGems = null;
        ThisController()._PlayLevel = null;
        ThisController()._DeepestLevel = null;
        ThisController()._ZoomLevel = null;
        ThisController()._ZoomOnAttack = null;
        ThisController()._DPad = null;
        ThisController()._Warnings = null;
        // Caches are emptied before deletion so later reads pick up defaults instead of stale
        // values.
        TutorialHandler.ClearAll();
        // Deletes every stored key, including those of other profiles and the legacy keys.
        PlayerPrefs.DeleteAll();
    }

    public static void SetProfile(string ToSetProfile)
    {
        // Nulling the caches afterwards makes the next read of each property load from the new
        // profile's keys.
        CurrentProfile = ToSetProfile;
        ThisController()._BattleGems = null;
        ThisController()._PlayLevel = null;
        ThisController()._DeepestLevel = null;
        ThisController()._ZoomLevel = null;
        ThisController()._ZoomOnAttack = null;
        ThisController()._DPad = null;
        ThisController()._Warnings = null;
        TutorialHandler.ClearAll();
    }
}
