/*
 * Plays the game's sound effects as one-shots on the attached AudioSource and applies the saved
 * sound setting at start. Other objects call the Play methods. mute and unmute change only the
 * source volume, so clips still play while muted but cannot be heard.
 */
using System;

[Serializable]
public class SoundManager : UnityEngine.MonoBehaviour
{
    public UnityEngine.AudioClip checkpoint;
    public UnityEngine.AudioClip die;
    public UnityEngine.AudioClip flap;
    public UnityEngine.AudioClip shield;
    public UnityEngine.AudioClip menu;
    public UnityEngine.AudioClip insane;

    public virtual void Start()
    {
        // The sfx preference defaults to 1, so sound stays on until 0 is stored.
        if (UnityEngine.PlayerPrefs.GetInt("sfx", 1) == 0)
            mute();
        else unmute();
    }

    public virtual void Update()
    {
    }

    public virtual void PlayCheckpoint()
    {
        GetComponent<UnityEngine.AudioSource>().PlayOneShot(checkpoint);
    }

    public virtual void PlayShield()
    {
        GetComponent<UnityEngine.AudioSource>().PlayOneShot(shield);
    }

    public virtual void PlayFlap()
    {
        GetComponent<UnityEngine.AudioSource>().PlayOneShot(flap);
    }

    public virtual void PlayDie()
    {
        GetComponent<UnityEngine.AudioSource>().PlayOneShot(die);
    }

    public virtual void PlayInsane()
    {
        GetComponent<UnityEngine.AudioSource>().PlayOneShot(insane);
    }

    public virtual void mute()
    {
        audio.volume = 0;
    }

    public virtual void unmute()
    {
        // Unmuting always restores a fixed volume of 0.4, not any earlier value.
        audio.volume = 0.4f;
    }
}
