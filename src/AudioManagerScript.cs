/*
 * Plays looping background music and short sound effects through AudioSources that it adds to its
 * own object at Start. The static methods look up the object named "AudioManager" on every call
 * and drive those sources, so they only work once Start has run there. Music volume follows
 * MainControl.musicVol scaled by internalMusicVolumeMultiplier; each effect gets
 * MainControl.sfxVol times the caller's multiplier.
 */
using UnityEngine;

public class AudioManagerScript : MonoBehaviour
{
	public AudioClip music;
	public AudioClip BossMusic;
	[Header("Global Various SFX")]
	[Tooltip("Sound that plays when someone or something is poisoned")]
	public AudioClip poisoned;
	[Tooltip("Sound that plays when someone or something is frozen/slowed")]
	public AudioClip frozenSlow;
	[Tooltip("Sound that plays when someone or something is ignited")]
	public AudioClip burned;
	[Tooltip("Sound that plays when someone or something is webbed")]
	public AudioClip webbed;
	[Tooltip("Sound that plays when someone or something is webbed")]
	public AudioClip shadowed;
	[Tooltip("Sound that plays when the player reads their dream journal")]
	public AudioClip journalFlip;

	AudioSource musicCom;
	AudioSource universalAudioCom; //doesn't count the primary audio component which is only for music
	private int backupAudioComponentCount = 7; //the amount of additional audio components it can generate on load
	/// <summary>
	/// Scales music below the player setting: with musicVol 1 the default 0.3 gives a source volume
	/// of 0.3. InitiateBossMusic raises it to 1.
	/// </summary>
	public float internalMusicVolumeMultiplier = 0.3f; //refers to the volume of the music script, regardless of what it actually is

	AudioSource[] backupAudioComponents = new AudioSource[8];

	void Start()
	{
		// Both saved volumes fall back to 1 when no preference has been stored yet.
		MainControl.musicVol = PlayerPrefs.GetFloat("musicVolume", 1);
		MainControl.sfxVol = PlayerPrefs.GetFloat("sfxVolume", 1);

		musicCom = gameObject.AddComponent<AudioSource>();
		universalAudioCom = gameObject.AddComponent<AudioSource>();

		// Effect sources are made once here and reused by PlaySound; none are added later, so at
		// most eight effects can sound at once.
		for (int i = 0; i < backupAudioComponentCount; i++)
        {
			backupAudioComponents[i] = gameObject.AddComponent<AudioSource>();
        }

		musicCom.loop = true;
		musicCom.clip = music;
		musicCom.volume = MainControl.musicVol * (internalMusicVolumeMultiplier);
		musicCom.Play();
	}

	/// <summary>
	/// Reapplies the music volume on every fourth frame, so a change to MainControl.musicVol or to
	/// the multiplier is heard within four frames.
	/// </summary>
	void Update()
	{
		//optimization, no need to edit every frame lol
		if (Time.frameCount % 4 == 0)
			musicCom.volume = MainControl.musicVol * (internalMusicVolumeMultiplier);
	}

	public static void PlaySound(AudioClip clip, float volumeMultiplier = 1, float pitchShifter = 1)
    {
		if (clip != null)
        {
			AudioManagerScript script = GameObject.Find("AudioManager").GetComponent<AudioManagerScript>();

            if (script.universalAudioCom != null)
            {
				// The first effect source is tried first; when it is busy the backups are scanned
				// in order and the first idle one takes the clip. If all are playing, the sound is
				// dropped.
				if (!script.universalAudioCom.isPlaying)
				{
					script.universalAudioCom.clip = clip;
					script.universalAudioCom.pitch = pitchShifter;
					script.universalAudioCom.volume = MainControl.sfxVol * volumeMultiplier;
					script.universalAudioCom.Play();
				}
				else
				{
					for (int i = 0; i < script.backupAudioComponentCount; i++)
					{
						if (!script.backupAudioComponents[i].isPlaying)
						{
							script.backupAudioComponents[i].clip = clip;
							script.backupAudioComponents[i].pitch = pitchShifter;
							script.backupAudioComponents[i].volume = MainControl.sfxVol * volumeMultiplier;
							script.backupAudioComponents[i].Play();
							break;
						}
					}
				}
			}
		}
    }

	public static void InitiateBossMusic()
    {
		AudioManagerScript script = GameObject.Find("AudioManager").GetComponent<AudioManagerScript>();

		script.musicCom.clip = script.BossMusic;
		script.internalMusicVolumeMultiplier = 1.0f;
		// Stopping before Play restarts the clip from its start; the raised multiplier reaches the
		// volume on the next fourth-frame Update.
		script.musicCom.Stop();
		script.musicCom.Play();
    }

	public static void StopMusic()
    {
		AudioManagerScript script = GameObject.Find("AudioManager").GetComponent<AudioManagerScript>();

		script.musicCom.Stop();
	}

	public static void ReplaceMusic(AudioClip newMusicClip)
    {
		AudioManagerScript script = GameObject.Find("AudioManager").GetComponent<AudioManagerScript>();

		script.musicCom.Stop();
		script.musicCom.clip = newMusicClip;
		script.musicCom.Play();
    }
}
