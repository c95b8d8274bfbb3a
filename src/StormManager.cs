/*
 * Runs an endless cycle of random weather and counts each kind in PlayerPrefs for achievements.
 * Start finds scene objects by name and launches GenerateWeather. GenerateWeather checks
 * achievements, picks one of four kinds, switches the matching effect object on and the rest off,
 * sets the background material, and tells the camera and Gameplay. After 15 seconds it restores
 * normal weather, waits 3 more, and starts a fresh cycle. Rain also starts a chain of Flash
 * coroutines that play a white flash at random intervals, and currentWeather is the state Flash
 * shares with the cycle.
 */
using System;
using System.Collections;

[Serializable]
public class StormManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Start overwrites this with the scene object named FlashWhite, whose Animator Flash drives.
    /// </summary>
    public UnityEngine.GameObject FlashWhite;
    public UnityEngine.Material Snow;
    public UnityEngine.Material Storm;
    public UnityEngine.Material Wind;
    public UnityEngine.Material Fog;
    public UnityEngine.GameObject StormFx;
    public UnityEngine.GameObject SnowFx;
    public UnityEngine.GameObject WindFx;
    public UnityEngine.GameObject FogFx;
    /// <summary>
    /// Found by name in Start. It receives StartWind for wind and StopWind for every other kind and
    /// for normal weather.
    /// </summary>
    [NonSerialized]
    private UnityEngine.GameObject mainCam;
    [NonSerialized]
    private UnityEngine.GameObject Achievements;
    [NonSerialized]
    private UnityEngine.GameObject Gameplay;
    /// <summary>
    /// Holds Storm, Snow, Wind, Fog or Normal once the first cycle begins; before that it is empty.
    /// </summary>
    public string currentWeather;

    public StormManager()
    {
        currentWeather = string.Empty;
    }

    public virtual void Start()
    {
        mainCam = UnityEngine.GameObject.Find("Main Camera");
        FlashWhite = UnityEngine.GameObject.Find("FlashWhite");
        // Without an Achievements object, CountAchievement messages go to the Gameplay object
        // instead.
        if (UnityEngine.GameObject.Find("Achievements") != null)
            Achievements = UnityEngine.GameObject.Find("Achievements");
        else Achievements = UnityEngine.GameObject.Find("Gameplay");
        Gameplay = UnityEngine.GameObject.Find("Gameplay");
        StartCoroutine(GenerateWeather());
    }

    /// <summary>
    /// Thresholds are cumulative, so ids repeat. With rain at 30 this sends 1 three times, 29 twice
    /// and 2 once, and the same ids are sent again on every cycle.
    /// </summary>
    public virtual void CheckStormAchievements()
    {
        if (UnityEngine.PlayerPrefs.GetInt("rain", 0) >= 1) Achievements.SendMessage("CountAchievement", 1);
        if (UnityEngine.PlayerPrefs.GetInt("rain", 0) >= 10)
        {
            Achievements.SendMessage("CountAchievement", 1);
            Achievements.SendMessage("CountAchievement", 29);
        }

        if (UnityEngine.PlayerPrefs.GetInt("rain", 0) >= 30)
        {
            Achievements.SendMessage("CountAchievement", 1);
            Achievements.SendMessage("CountAchievement", 29);
            Achievements.SendMessage("CountAchievement", 2);
        }

        if (UnityEngine.PlayerPrefs.GetInt("rain", 0) >= 100)
        {
            Achievements.SendMessage("CountAchievement", 1);
            Achievements.SendMessage("CountAchievement", 29);
            Achievements.SendMessage("CountAchievement", 2);
            Achievements.SendMessage("CountAchievement", 3);
        }

        if (UnityEngine.PlayerPrefs.GetInt("snow", 0) >= 1) Achievements.SendMessage("CountAchievement", 4);
        if (UnityEngine.PlayerPrefs.GetInt("snow", 0) >= 10)
        {
            Achievements.SendMessage("CountAchievement", 4);
            Achievements.SendMessage("CountAchievement", 30);
        }

        if (UnityEngine.PlayerPrefs.GetInt("snow", 0) >= 30)
        {
            Achievements.SendMessage("CountAchievement", 4);
            Achievements.SendMessage("CountAchievement", 30);
            Achievements.SendMessage("CountAchievement", 5);
        }

        if (UnityEngine.PlayerPrefs.GetInt("snow", 0) >= 100)
        {
            Achievements.SendMessage("CountAchievement", 4);
            Achievements.SendMessage("CountAchievement", 30);
            Achievements.SendMessage("CountAchievement", 5);
            Achievements.SendMessage("CountAchievement", 6);
        }

        if (UnityEngine.PlayerPrefs.GetInt("wind", 0) >= 1) Achievements.SendMessage("CountAchievement", 7);
        if (UnityEngine.PlayerPrefs.GetInt("wind", 0) >= 10)
        {
            Achievements.SendMessage("CountAchievement", 7);
            Achievements.SendMessage("CountAchievement", 31);
        }

        if (UnityEngine.PlayerPrefs.GetInt("wind", 0) >= 30)
        {
            Achievements.SendMessage("CountAchievement", 7);
            Achievements.SendMessage("CountAchievement", 31);
            Achievements.SendMessage("CountAchievement", 8);
        }

        if (UnityEngine.PlayerPrefs.GetInt("wind", 0) >= 100)
        {
            Achievements.SendMessage("CountAchievement", 7);
            Achievements.SendMessage("CountAchievement", 31);
            Achievements.SendMessage("CountAchievement", 8);
            Achievements.SendMessage("CountAchievement", 9);
        }

        if (UnityEngine.PlayerPrefs.GetInt("fog", 0) >= 1) Achievements.SendMessage("CountAchievement", 10);
        if (UnityEngine.PlayerPrefs.GetInt("fog", 0) >= 10)
        {
            Achievements.SendMessage("CountAchievement", 10);
            Achievements.SendMessage("CountAchievement", 32);
        }

        if (UnityEngine.PlayerPrefs.GetInt("fog", 0) >= 30)
        {
            Achievements.SendMessage("CountAchievement", 10);
            Achievements.SendMessage("CountAchievement", 32);
            Achievements.SendMessage("CountAchievement", 11);
        }

        if (UnityEngine.PlayerPrefs.GetInt("fog", 0) >= 100)
        {
            Achievements.SendMessage("CountAchievement", 10);
            Achievements.SendMessage("CountAchievement", 32);
            Achievements.SendMessage("CountAchievement", 11);
            Achievements.SendMessage("CountAchievement", 12);
        }
    }

    public virtual System.Collections.IEnumerator GenerateWeather()
    {
        // A Background child under Main Camera must exist; it is looked up again on each cycle.
        var bg = UnityEngine.GameObject.Find("Main Camera/Background");
        // 0 is rain, 1 snow, 2 wind and 3 fog; the integer Range excludes 4.
        var kind = UnityEngine.Random.Range(0, 4);
        // This runs before the current cycle's count is raised, so a kind is rewarded only in a
        // later cycle. On the first rain ever, rain is still 0 here, and id 1 is sent at the next
        // check.
        CheckStormAchievements();
        if (kind == 0)
        {
            UnityEngine.PlayerPrefs.SetInt("rain", UnityEngine.PlayerPrefs.GetInt("rain", 0) + 1);
            StormFx.SetActive(true);
            SnowFx.SetActive(false);
            WindFx.SetActive(false);
            FogFx.SetActive(false);
            bg.renderer.material = Storm;
            currentWeather = "Storm";
            // Stopping by name first keeps only one Flash chain, since each chain restarts itself
            // under the same name through FlashAgain.
            StopCoroutine("Flash");
            StartCoroutine("Flash");
            mainCam.SendMessage("StopWind");
            Gameplay.SendMessage("changeStormType", "rain");
        }

        if (kind == 1)
        {
            UnityEngine.PlayerPrefs.SetInt("snow", UnityEngine.PlayerPrefs.GetInt("snow", 0) + 1);
            StormFx.SetActive(false);
            SnowFx.SetActive(true);
            WindFx.SetActive(false);
            FogFx.SetActive(false);
            // The snow and wind particle systems are told to play after being enabled.
            SnowFx.GetComponent<UnityEngine.ParticleSystem>().Play();
            bg.renderer.material = Snow;
            currentWeather = "Snow";
            mainCam.SendMessage("StopWind");
            Gameplay.SendMessage("changeStormType", "snow");
        }

        if (kind == 2)
        {
            UnityEngine.PlayerPrefs.SetInt("wind", UnityEngine.PlayerPrefs.GetInt("wind", 0) + 1);
            StormFx.SetActive(false);
            SnowFx.SetActive(false);
            WindFx.SetActive(true);
            FogFx.SetActive(false);
            WindFx.GetComponent<UnityEngine.ParticleSystem>().Play();
            bg.renderer.material = Wind;
            currentWeather = "Wind";
            mainCam.SendMessage("StartWind");
            Gameplay.SendMessage("changeStormType", "wind");
        }

        if (kind == 3)
        {
            UnityEngine.PlayerPrefs.SetInt("fog", UnityEngine.PlayerPrefs.GetInt("fog", 0) + 1);
            StormFx.SetActive(false);
            SnowFx.SetActive(false);
            WindFx.SetActive(false);
            FogFx.SetActive(true);
            // Fog reuses the Storm background material.
            bg.renderer.material = Storm;
            currentWeather = "Fog";
            mainCam.SendMessage("StopWind");
            Gameplay.SendMessage("changeStormType", "fog");
        }

        // Each kind lasts 15 seconds and is followed by 3 seconds of normal weather, an 18-second
        // cycle.
        yield return new UnityEngine.WaitForSeconds(15f);

        StormFx.SetActive(false);
        SnowFx.SetActive(false);
        WindFx.SetActive(false);
        FogFx.SetActive(false);
        // Normal weather uses the Wind background material.
        bg.renderer.material = Wind;
        currentWeather = "Normal";
        mainCam.SendMessage("StopWind");
        Gameplay.SendMessage("changeStormType", "none");

        yield return new UnityEngine.WaitForSeconds(3f);

        // A new coroutine runs the next cycle and this one then ends, so the cycle repeats without
        // a loop.
        GenerateMoreWeather();
    }

    public virtual void GenerateMoreWeather()
    {
        StartCoroutine(GenerateWeather());
    }

    /// <summary>
    /// currentWeather is read only at the start of each run, so a flash already waiting still plays
    /// after the storm ends; the chain stops at the next run, or when the next rain starts its own.
    /// </summary>
    public virtual System.Collections.IEnumerator Flash()
    {
        if (currentWeather != "Storm") yield break;
        // Delays are whole seconds from 0 to 9. Below 5 a second flash follows after 0.5 seconds:
        // a delay of 3 gives two flashes, a delay of 7 gives one.
        var delay = UnityEngine.Random.Range(0, 10);
        yield return new UnityEngine.WaitForSeconds(delay);
        // Plays the Animator state named Died on FlashWhite.
        FlashWhite.GetComponent<UnityEngine.Animator>().Play("Died");
        if (delay < 5)
        {
            yield return new UnityEngine.WaitForSeconds(0.5f);
            FlashWhite.GetComponent<UnityEngine.Animator>().Play("Died");
        }

        // Restarting through the string overload is what lets StopCoroutine("Flash") in
        // GenerateWeather stop the chain.
        FlashAgain();
    }

    public virtual void FlashAgain()
    {
        StartCoroutine("Flash");
    }

    public virtual void Update()
    {
    }
}
