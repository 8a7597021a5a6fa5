/*
 * Plays sound effects and music through static calls, backed by one controller object that is
 * spawned lazily from a Resources prefab. Effects play as one-shots at the stored sound volume.
 * Music goes through the controller's own AudioSource, and Update resets that source's volume to
 * the music setting every frame. Both volumes are 0–100 integers, cached in memory, persisted
 * through SaveContainer and defaulting to 50. The static warSounds counter throttles war effects:
 * each one adds one, Update drains five per second, and new ones are skipped at two or more.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundTool : MonoBehaviour {
	public AudioSource audioThing;
	public static float warSounds = 0;

    private static SoundTool _thisController;
	private static int? _MusicVolume;
	private static int? _SoundVolume;

	public static SoundTool ThisController()
	{
		if (_thisController == null)
        {
            _thisController = ((GameObject)Instantiate(Resources.Load("BattleRecruits/SoundTool", typeof(GameObject)))).GetComponent<SoundTool>();
            _thisController.audioThing = _thisController.GetComponent<AudioSource>();
		}

		return _thisController;
	}

    public static void PlaySound(AudioClip toPlay, bool warSound = false)
    {
        if (toPlay != null)
        {
            // At 1.2 a war sound still plays and the count becomes 2.2, so later ones are skipped
            // for about 0.04 s, until the decay brings it below 2.
            if (!warSound || warSounds < 2)
            {
                AudioSource.PlayClipAtPoint(toPlay, Vector3.zero, SoundVolume / 100f);

                if (warSound)
                {
                    warSounds += 1;
                }
            }
        }
    }
    public static void PlayRandomFromList(List<AudioClip> toPlay, bool warSound = false)
    {
        if (toPlay.Count > 0)
        {
            if (!warSound || warSounds < 2)
            {
                // The chosen clip is passed on as non-war, so the count rises only once, here.
                if (toPlay.Count == 1)
                {
                    PlaySound(toPlay[0], false);
                }
                else
                {
                    int newRoll = Random.Range(0, toPlay.Count);
                    PlaySound(toPlay[newRoll], false);
                }
                if (warSound)
                {
                    warSounds += 1;
                }
            }
        }
    }

    public static void PlayMusic(AudioClip toPlay, bool doLoop = true)
    {
		// If the clip is already assigned, nothing is reassigned, so its playback is not
		// restarted.
		if (ThisController().audioThing.clip != toPlay)
		{
			ThisController().audioThing.volume = MusicVolume / 100f;
			ThisController().audioThing.clip = toPlay;
			ThisController().audioThing.loop = doLoop;
			ThisController().audioThing.Play();
		}
    }
	public static int MusicVolume
	{
		get
		{
            if (_MusicVolume == null)
            {
				_MusicVolume = (int)SaveContainer.GetFloatValue("global", "musicvolume", 50f);
            }

			return (int)_MusicVolume;

		}
		set
		{
			if (_MusicVolume != value)
			{
				SaveContainer.SetFloatValue("global", "musicvolume", value);
				_MusicVolume = value;
			}
		}
	}
	public static int SoundVolume
	{
		get
		{
            if (_SoundVolume == null)
            {
				_SoundVolume = (int)SaveContainer.GetFloatValue("global", "soundvolume", 50f);
			}

			return (int)_SoundVolume;

		}
		set
		{
			if (_SoundVolume != value)
			{
				SaveContainer.SetFloatValue("global", "soundvolume", value);
				_SoundVolume = value;
			}
		}
	}
    void Update()
    {
        audioThing.volume = MusicVolume/100f;
        warSounds = Mathf.Max(warSounds - Time.deltaTime * 5f, 0);
    }
}
