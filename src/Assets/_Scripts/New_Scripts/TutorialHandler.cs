/*
 * Holds global static tutorial state: a flag kept in the save store and cached after its first
 * read, timers and listener flags for tutorial checks, and a timed series of hint lines.
 * StartTutorial clears the flag and resets the listener counters, and TutorialTextForNow chooses a
 * hint from the time elapsed since TimeMark.
 */
using System;
using UnityEngine;

public class TutorialHandler : MonoBehaviour
{
    public static bool OnTutorial = false;
    /// <summary>
    /// Null means the flag has not been read yet; the TutorialFlag getter fills it from the save
    /// store once and reuses it afterwards.
    /// </summary>
    static bool? _tutorialFlag = null;
	public static TutorialState TutState = TutorialState.NONE;
	public static float TimeMark = 0;
	public static Vector3 EggSpawn = Vector3.zero;
	public static bool ListenForAttack = false, ListenForAbility = false;
	public static float SwipeListens = 0f, TroopListen = 0f;

    public static bool TutorialFlag
    {
        get
        {
            if (_tutorialFlag == null)
            {
                // Reports true when nothing is saved under this key.
                _tutorialFlag = SaveContainer.GetBoolValue("global", "tutorialflag", true, string.Empty, string.Empty);
            }
            return _tutorialFlag.Value;
        }
        set
        {
            // Cache and save store are updated together, so later reads skip the save lookup.
            _tutorialFlag = value;
            SaveContainer.SetBoolValue("global", "tutorialflag", value);
        }
    }

    public static void ClearAll()
    {
        // Forces the next TutorialFlag read to reload from the save store.
        _tutorialFlag = null;
    }

	public static void StartTutorial()
	{
		TroopListen = 0;
		SwipeListens = 0;
		// Goes through the setter, so false is also written to the save store.
		TutorialFlag = false;
		OnTutorial = true;
		TutState = TutorialState.INITIAL;
	}

	public static string TutorialTextForNow(float timeSinceStart)
	{
		// Each hint lasts 5.5 seconds past TimeMark; with TimeMark 10, time 20 is past 15.5 but
		// within 21 and returns the second hint.
		float interval = 5.5f;
		if (timeSinceStart <= TimeMark + interval)
		{
			return "THE GREEN BAR AT THE TOP LEFT CORNER SHOWS YOUR HERO'S HEALTH.";
		}
		if (timeSinceStart <= TimeMark + interval*2)
		{
			return "THE BLUE BAR BELOW IT SHOWS YOUR ABILITY COOLDOWN.";
		}
        if (timeSinceStart <= TimeMark + interval*3)
		{
			return "BUMPING INTO OBSTACLES WILL HURT YOU.";
		}
        if (timeSinceStart <= TimeMark + interval * 4)
		{
			return "FALLING OFF A CLIFF WILL KILL YOU INSTANTLY.";
		}
        if (timeSinceStart <= TimeMark + interval * 5)
		{
			return "ON THE FIRST FEW LEVELS, BARRIERS WILL HELP PREVENT YOU FROM FALLING OFF CLIFFS.";
		}
        if (timeSinceStart <= TimeMark + interval*6)
		{
			return "RUNNING INTO THE TROOPS TAILING YOU CAUSES YOU TO LOSE THEM.";
		}
        if (timeSinceStart <= TimeMark + interval*7)
		{
			return "CASTLES AND TOWERS ONLY ATTACK YOU WHILE YOU HAVE TROOPS ATTACKING.";
		}
        if (timeSinceStart <= TimeMark + interval*8)
		{
			return "THEY'LL TRY TO TARGET YOU WHEN YOU'RE IN RANGE, SO WATCH YOUR HEALTH!";
		}
        if (timeSinceStart <= TimeMark + interval*9)
		{
			return "THE PAUSE BUTTON BOTH PAUSES THE GAME AND SHOWS A SETTINGS MENU.";
		}
        if (timeSinceStart <= TimeMark + interval*10)
		{
			return "IF YOU WANT TO SEE THE TOWER RANGE, CLICK PAUSE AND TOGGLE RANGES ON.";
		}
        if (timeSinceStart <= TimeMark + interval*11)
		{
			return "IF SWIPE INTERFACES ARE AWKWARD FOR YOU, TOGGLE DPAD ON.";
		}
        if (timeSinceStart <= TimeMark + interval*12)
		{
			return "IF ITS HARD TO SEE OBSTACLES COMING, CONSIDER INCREASING THE ZOOM SETTING.";
		}
        if (timeSinceStart <= TimeMark + interval*13)
		{
			return "NOTICE THE MINI WINDOW IN THE TOP RIGHT CORNER THAT APPEARS WHEN YOUR TROOPS ARE ATTACKING.";
		}
        if (timeSinceStart <= TimeMark + interval*14)
		{
			return "THE MINI WINDOW SHOWS WHAT YOUR TROOPS ARE DOING AND IS USEFUL FOR MONITORING TROOPS WHEN FAR AWAY.";
		}
        if (timeSinceStart <= TimeMark + interval * 15)
        {
            return "TO FINISH THIS TUTORIAL, DESTROY THE CASTLE OR OPEN THE MENU AND CHOOSE SKIP TUTORIAL.";
        }
		// Reached once time is past TimeMark plus 82.5, after all fifteen hints.
		return string.Empty;
	}
}
