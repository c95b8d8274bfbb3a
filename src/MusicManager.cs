/*
 * Plays background music that survives scene loads. The first instance in a non-menu scene picks
 * the next song from a six-song rotation stored in PlayerPrefs, renames itself as a marker and
 * persists, while later copies remove themselves. Volume follows the audio setting, and Update
 * moves to the next song when one ends.
 */
using UnityEngine;

[System.Serializable]
public class MusicManager : MonoBehaviour
{
	public bool isMenu;
	
	public AudioClip song1;
	
	public AudioClip song2;
	
	public AudioClip song3;
	
	public AudioClip song4;
	
	public AudioClip song5;
	
	public AudioClip song6;

	public MusicManager()
	{
	}
	
	public virtual void Start ()
	{
		// The name MusicManagerActive is the only marker of a running player. A menu instance
		// neither plays nor takes the name, so a later scene can still start one.
		if (GameObject.Find("MusicManagerActive") == null)
		{
			if (isMenu == false)
			{
				int song = PlayerPrefs.GetInt ("songToPlay", 2);
				
				if (song == 1)
					((AudioSource)GetComponent(typeof(AudioSource))).clip = song1;
				if (song == 2)
					((AudioSource)GetComponent(typeof(AudioSource))).clip = song2;
				if (song == 3)
					((AudioSource)GetComponent(typeof(AudioSource))).clip = song3;
				if (song == 4)
					((AudioSource)GetComponent(typeof(AudioSource))).clip = song4;
				if (song == 5)
					((AudioSource)GetComponent(typeof(AudioSource))).clip = song5;
				if (song == 6)
					((AudioSource)GetComponent(typeof(AudioSource))).clip = song6;
				
				// The rotation wraps after 6: songToPlay 6 plays song6 and stores 1. A stored 0 or
				// 7 sets no clip and stores 1, and an unset value starts at song2.
				if (song < 6)
					PlayerPrefs.SetInt("songToPlay", song+1);
				else
					PlayerPrefs.SetInt("songToPlay", 1);
				
				((AudioSource)GetComponent(typeof(AudioSource))).Play ();
				DontDestroyOnLoad(transform.gameObject);
				transform.gameObject.name = "MusicManagerActive";
			}
		}
		else
		{
			// Destroy waits for the frame's end, so the copy's Update is stopped now.
			enabled = false;
			Destroy (transform.gameObject);
		}
		
		if (PlayerPrefs.GetInt ("audio", 1) == 0)
			mute ();
		else
			unmute ();
	}
	
	public virtual void mute()
	{
		audio.volume = 0;
	}
	
	public virtual void unmute()
	{
		// 0.4 is the music level when audio is on. Mute only sets volume 0, so playback keeps
		// running silently.
		audio.volume = 0.4f;
	}
	
	public virtual void PlayRandomSong()
	{
		int song = PlayerPrefs.GetInt ("songToPlay", 2);
		
		if (song == 1)
			((AudioSource)GetComponent(typeof(AudioSource))).clip = song1;
		if (song == 2)
			((AudioSource)GetComponent(typeof(AudioSource))).clip = song2;
		if (song == 3)
			((AudioSource)GetComponent(typeof(AudioSource))).clip = song3;
		if (song == 4)
			((AudioSource)GetComponent(typeof(AudioSource))).clip = song4;
		if (song == 5)
			((AudioSource)GetComponent(typeof(AudioSource))).clip = song5;
		if (song == 6)
			((AudioSource)GetComponent(typeof(AudioSource))).clip = song6;
		
		if (song < 6)
			PlayerPrefs.SetInt("songToPlay", song+1);
		else
			PlayerPrefs.SetInt("songToPlay", 1);
		
		((AudioSource)GetComponent(typeof(AudioSource))).Play ();
	}
	
	public virtual void Update ()
	{
		if (isMenu == false)
		{
			if (audio.isPlaying == false)
			{
				PlayRandomSong ();
			}
		}
	}
}
