/*
 * Chooses one of four character sprites when the player object wakes, counts each choice per
 * character in PlayerPrefs, and reports death once per life. Awake picks the character at random
 * unless a continued game restores the last one. It then stores the choice as Character and raises
 * that character's counter. A collision with an object named Pipe or Bounds sets hasDied, tells
 * the Gameplay object, then runs DiedAchievements, which reads the stored Character and counter.
 * Rebirth clears hasDied so the next fatal collision is handled again.
 */
using System;

[Serializable]
public class Player : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Awake switches on only the chosen sprite and switches none of the four off, so the others
    /// keep whatever active state they start with.
    /// </summary>
    public UnityEngine.GameObject Sprite0;
    public UnityEngine.GameObject Sprite1;
    public UnityEngine.GameObject Sprite2;
    public UnityEngine.GameObject Sprite3;
    [NonSerialized]
    private UnityEngine.GameObject Achievements;
    public UnityEngine.GameObject Gameplay;
    /// <summary>
    /// Guards OnCollisionEnter2D. It is set on the first fatal hit and cleared only by Rebirth, so
    /// repeated contacts in one life report death once.
    /// </summary>
    public bool hasDied;

    public virtual void Awake()
    {
        // DiedAchievements can send its messages only if an object named Achievements is in the
        // scene; it is looked up once here.
        Achievements = UnityEngine.GameObject.Find("Achievements");
        // The integer Range excludes its upper bound, so the index is 0 to 3.
        var spriteIndex = UnityEngine.Random.Range(0, 4);
        UnityEngine.Debug.Log("Using sprite: " + spriteIndex);
        // A nonzero Continued flag replaces the random pick with LastCharacter. A missing key
        // reads as Pete, and a name outside the four leaves the random index.
        if (UnityEngine.PlayerPrefs.GetInt("Continued", 0) != 0)
        {
            if (UnityEngine.PlayerPrefs.GetString("LastCharacter", "Pete") == "Pete") spriteIndex = 0;
            if (UnityEngine.PlayerPrefs.GetString("LastCharacter", "Pete") == "Patrick") spriteIndex = 1;
            if (UnityEngine.PlayerPrefs.GetString("LastCharacter", "Pete") == "Joe") spriteIndex = 2;
            if (UnityEngine.PlayerPrefs.GetString("LastCharacter", "Pete") == "Andy") spriteIndex = 3;
        }

        if (spriteIndex == 0)
        {
            Sprite0.SetActive(true);
            UnityEngine.PlayerPrefs.SetString("Character", "Pete");
            // The counter grows on every Awake with this character, before any death, so
            // DiedAchievements sees a count that includes the current run.
            UnityEngine.PlayerPrefs.SetInt("KilledPete", UnityEngine.PlayerPrefs.GetInt("KilledPete", 0) + 1);
        }
        else if (spriteIndex == 1)
        {
            Sprite1.SetActive(true);
            UnityEngine.PlayerPrefs.SetString("Character", "Patrick");
            UnityEngine.PlayerPrefs.SetInt("KilledPatrick", UnityEngine.PlayerPrefs.GetInt("KilledPatrick", 0) + 1);
        }
        else if (spriteIndex == 2)
        {
            Sprite2.SetActive(true);
            UnityEngine.PlayerPrefs.SetString("Character", "Joe");
            UnityEngine.PlayerPrefs.SetInt("KilledJoe", UnityEngine.PlayerPrefs.GetInt("KilledJoe", 0) + 1);
        }
        else if (spriteIndex == 3)
        {
            Sprite3.SetActive(true);
            UnityEngine.PlayerPrefs.SetString("Character", "Andy");
            UnityEngine.PlayerPrefs.SetInt("KilledAndy", UnityEngine.PlayerPrefs.GetInt("KilledAndy", 0) + 1);
        }
        else
        {
            Sprite0.SetActive(true);
            UnityEngine.PlayerPrefs.SetString("Character", "Pete");
            UnityEngine.PlayerPrefs.SetInt("KilledPete", UnityEngine.PlayerPrefs.GetInt("KilledPete", 0) + 1);
        }

        // Replaces any Gameplay assigned in the inspector with the scene object of that name, or
        // with null when none exists.
        Gameplay = UnityEngine.GameObject.Find("Gameplay");
    }

    public virtual void Rebirth()
    {
        hasDied = false;
    }

    /// <summary>
    /// Only the character in play counts, at 25 and 50 of its kills. At 50 the 25-kill id is sent
    /// again with the higher one, e.g. 50 Pete kills sends 20 twice and 21 once.
    /// </summary>
    public virtual void DiedAchievements()
    {
        // Every check rereads Character and the counter. For example, a run that brings
        // KilledPatrick to 25 sends 22 once at death, and every later death with Patrick sends it
        // again.
        if (UnityEngine.PlayerPrefs.GetString("Character", "Pete") == "Pete" && UnityEngine.PlayerPrefs.GetInt("KilledPete", 0) >= 25)
            Achievements.SendMessage("CountAchievement", 20);
        if (UnityEngine.PlayerPrefs.GetString("Character", "Pete") == "Pete" && UnityEngine.PlayerPrefs.GetInt("KilledPete", 0) >= 50)
        {
            Achievements.SendMessage("CountAchievement", 20);
            Achievements.SendMessage("CountAchievement", 21);
        }

        if (UnityEngine.PlayerPrefs.GetString("Character", "Pete") == "Patrick" && UnityEngine.PlayerPrefs.GetInt("KilledPatrick", 0) >= 25)
            Achievements.SendMessage("CountAchievement", 22);
        if (UnityEngine.PlayerPrefs.GetString("Character", "Pete") == "Patrick" && UnityEngine.PlayerPrefs.GetInt("KilledPatrick", 0) >= 50)
        {
            Achievements.SendMessage("CountAchievement", 22);
            Achievements.SendMessage("CountAchievement", 23);
        }

        if (UnityEngine.PlayerPrefs.GetString("Character", "Pete") == "Andy" && UnityEngine.PlayerPrefs.GetInt("KilledAndy", 0) >= 25)
            Achievements.SendMessage("CountAchievement", 24);
        if (UnityEngine.PlayerPrefs.GetString("Character", "Pete") == "Andy" && UnityEngine.PlayerPrefs.GetInt("KilledAndy", 0) >= 50)
        {
            Achievements.SendMessage("CountAchievement", 24);
            Achievements.SendMessage("CountAchievement", 25);
        }

        if (UnityEngine.PlayerPrefs.GetString("Character", "Pete") == "Joe" && UnityEngine.PlayerPrefs.GetInt("KilledJoe", 0) >= 25)
            Achievements.SendMessage("CountAchievement", 26);
        if (UnityEngine.PlayerPrefs.GetString("Character", "Pete") == "Joe" && UnityEngine.PlayerPrefs.GetInt("KilledJoe", 0) >= 50)
        {
            Achievements.SendMessage("CountAchievement", 26);
            Achievements.SendMessage("CountAchievement", 27);
        }
    }

    public virtual void OnCollisionEnter2D(UnityEngine.Collision2D collision)
    {
        if (!hasDied)
            if (collision.contacts[0].collider.gameObject.name == "Pipe" || collision.contacts[0].collider.gameObject.name == "Bounds")
            {
                hasDied = true;
                Gameplay.SendMessage("Died");
                DiedAchievements();
            }
    }
}
