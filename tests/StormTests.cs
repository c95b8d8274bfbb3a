/*
 * Covers the storm mode's weather cycle, the music across scenes, the audio toggles and the
 * inspector-driven effects. Each row of Kinds holds one weather's effect object, background
 * material name, stormType string and flap lift. The tests find the current row through
 * StormManager.currentWeather and never assume an order of weathers. Each weather holds for 15
 * seconds and is followed by 3 clear, so "wait 18" moves on one whole cycle. Long waits also drive
 * the song changes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StormTests : GameTest
{
    /// <summary>
    /// Fog reuses the Storm material. The lift is the upward speed of a flap in that weather,
    /// against 6 when clear. The type also names the pref that counts each weather's occurrences.
    /// </summary>
    static readonly (string weather, string effect, string material, string type, float lift)[] Kinds =
    {
        ("Storm", "StormFx", "Storm", "rain", 4), ("Snow", "SnowFx", "Snow", "snow", 5),
        ("Wind", "WindFx", "Wind", "wind", 6), ("Fog", "FogFx", "Storm", "fog", 6),
    };

    [Fact]
    public void EachWeatherHolds15SecondsThen3Clear()
    {
        var gameplay = StartRun("GameplayStorm");
        var storm = Script<StormManager>("StormManager");
        var seen = Kinds.ToDictionary(k => k.weather, k => 0);
        for (var cycle = 0; cycle < 12; cycle++)
        {
            var kind = Kinds.Single(k => k.weather == storm.currentWeather);
            seen[kind.weather]++;
            // Exactly this weather's effect is active, with its material, stormType, camera wind
            // flag and flap lift.
            Assert.Equal(new[] { kind.effect }, Kinds.Select(k => k.effect).Where(e => Obj(e).activeInHierarchy));
            Assert.Equal(kind.material, Obj("Background").renderer.material.name);
            Assert.Equal(kind.type, gameplay.stormType);
            Assert.Equal(kind.weather == "Wind", Script<CameraPan>("Main Camera").windy);
            Run("touch");
            Assert.Equal(kind.lift, Script<Rigidbody2D>("Player").velocity.y);
            // The type pref equals how often this test has seen the weather, so each occurrence
            // adds one from zero.
            Assert.Equal(seen[kind.weather], Pref(kind.type));

            // A wait of 14.9 seconds, then 0.1 more, brackets the 15-second change to Normal.
            // Lightning shows only in the storm as the FlashWhite animation.
            var lightning = Run("wait 14.9");
            if (kind.weather == "Storm") Assert.Contains("FlashWhite plays Died", lightning);
            Assert.Equal(kind.weather, storm.currentWeather);
            Run("wait 0.1");
            Assert.Equal("Normal", storm.currentWeather);
            Assert.DoesNotContain(Kinds, k => Obj(k.effect).activeInHierarchy);
            // Clear weather puts back the Wind material, sets stormType to none and a flap lift of
            // 6.
            Assert.Equal("Wind", Obj("Background").renderer.material.name);
            Assert.Equal("none", gameplay.stormType);
            Run("touch");
            Assert.Equal(6, Script<Rigidbody2D>("Player").velocity.y);
            Run("wait 2.97");
        }
        // Twelve cycles must show all four weathers at least once.
        Assert.All(seen.Values, count => Assert.True(count > 0));
    }

    [Fact]
    public void WindSpeedsThePan()
    {
        StartRun("GameplayStorm");
        var storm = Script<StormManager>("StormManager");
        while (storm.currentWeather != "Wind") Run("wait 18");
        // Waiting in whole cycles stops at the start of wind. The camera then gains about 4 units
        // a second, and after 15 more seconds, which pass the wind's end, about 3.
        var x = X("Main Camera");
        Run("wait 1");
        Assert.InRange(X("Main Camera") - x, 3.9f, 4.1f);
        Run("wait 15");
        x = X("Main Camera");
        Run("wait 1");
        Assert.InRange(X("Main Camera") - x, 2.9f, 3.1f);
    }

    [Fact]
    public void WeatherAchievementsComeWithTheNextCycle()
    {
        // Each counter is seeded near an achievement threshold.
        PlayerPrefs.SetInt("rain", 9);
        PlayerPrefs.SetInt("snow", 29);
        PlayerPrefs.SetInt("wind", 99);
        PlayerPrefs.SetInt("fog", 1);
        var start = Open("GameplayStorm");
        // The newline keeps 1 from matching 10, and 5 from matching longer numbers. On opening, 1,
        // 30, 8 and 10 unlock. 29, 5 and 9 come only at the next cycle, and only when the weather
        // that opened the mode has the matching type.
        Assert.Contains("achievement unlocked 1\n", start);
        Assert.DoesNotContain("achievement unlocked 29", start);
        Assert.Contains("achievement unlocked 30", start);
        Assert.DoesNotContain("achievement unlocked 5\n", start);
        Assert.Contains("achievement unlocked 8", start);
        Assert.DoesNotContain("achievement unlocked 9", start);
        Assert.Contains("achievement unlocked 10", start);
        var kind = Kinds.Single(k => k.weather == Script<StormManager>("StormManager").currentWeather);
        var next = Run("wait 18");
        Assert.Equal(kind.type == "rain", next.Contains("achievement unlocked 29"));
        Assert.Equal(kind.type == "snow", next.Contains("achievement unlocked 5\n"));
        Assert.Equal(kind.type == "wind", next.Contains("achievement unlocked 9"));
    }

    [Fact]
    public void TheSongsCycleOneToSixAndOneMusicObjectLastsAcrossReloads()
    {
        // Gameplay opens with song2, and the tap stores 3 as the next song.
        Assert.Contains("song song2", Open("Gameplay"));
        Run("tap");
        Assert.Equal(3, Pref("songToPlay"));
        var replay = Run("hit Pipe", "wait 1", "click replay", "wait 0.2");
        // Replaying starts no song and keeps a single music object.
        Assert.DoesNotContain("song", replay);
        Assert.Single(Engine.Objects, o => o.GetComponent<MusicManager>());
        Assert.Contains("song song3", Run("wait 160"));
        // Setting 6 makes song6 next. After it plays, the pref wraps to 1 and song1 follows.
        PlayerPrefs.SetInt("songToPlay", 6);
        Assert.Contains("song song6", Run("wait 170"));
        Assert.Equal(1, Pref("songToPlay"));
        Assert.Contains("song song1", Run("wait 200"));
    }

    [Fact]
    public void TheMusicStopsForTheMenuOnlyWhenAModeIsChosen()
    {
        Assert.Contains("song menu", Open("Menu"));
        StartRun();
        Run("hit Pipe", "wait 1", "click menu", "wait 0.2", "wait 0.02");
        // Leaving a run for the menu keeps one music object, now named MusicManagerActive.
        Assert.Equal("MusicManagerActive", Engine.Objects.Single(o => o.GetComponent<MusicManager>()).name);
        Open("ChooseMode");
        // Choosing classic plays song3 and still leaves a single music object.
        Assert.Contains("song song3", Run("click playclassic", "wait 0.2", "wait 0.02"));
        Assert.Single(Engine.Objects, o => o.GetComponent<MusicManager>());
    }

    [Fact]
    public void TheTogglesFlipTheirPrefSpriteAndVolume()
    {
        StartRun();
        Run("hit Pipe", "wait 1");
        var music = Run("click AudioToggle");
        // The music toggle flips the audio pref between 0 and 1, the volume between 0 and 0.4, and
        // the sprite; the sound toggle does the same for sfx.
        Assert.Contains("MusicManagerActive volume 0", music);
        Assert.Contains("AudioToggle shows AudioOff", music);
        Assert.Equal(0, Pref("audio"));
        Assert.Contains("MusicManagerActive volume 0.4", Run("click AudioToggle"));
        Assert.Equal(1, Pref("audio"));
        var sound = Run("click SFXToggle", "wait 0.2");
        Assert.Contains("SoundManager volume 0", sound);
        Assert.Contains("SFXToggle shows AudioOff", sound);
        Assert.Equal(0, Pref("sfx"));

        var replay = Run("click replay", "wait 0.2");
        // After replay, both toggles are restored from their prefs: sound stays off and music
        // shows on.
        Assert.Contains("SoundManager volume 0", replay);
        Assert.Contains("SFXToggle shows AudioOff", replay);
        Assert.Contains("AudioToggle shows AudioOn", replay);
        Assert.Contains("SoundManager volume 0.4", Run("hit Pipe", "wait 1", "click SFXToggle", "wait 0.2"));
    }

    [Fact]
    public void TheEffectsRunFromTheirInspectorValues()
    {
        var gameplay = StartRun("GameplayStorm");
        // The pickup is tilted to x -90 so that the check shows the spin changes only z.
        var shield = (GameObject)Object.Instantiate(gameplay.Shield, new Vector3(5, 0, 0), Quaternion.Euler(-90, 0, 0));
        var offset = Obj("Background").renderer.material.GetTextureOffset("_MainTex").y;
        Run("wait 1");
        // In one second the pickup spins 60 degrees on z and keeps x at -90, and the background
        // scrolls 0.5 in y.
        Near(60, shield.transform.eulerAngles.z);
        Near(-90, shield.transform.eulerAngles.x);
        Near(offset + 0.5f, Obj("Background").renderer.material.GetTextureOffset("_MainTex").y);

        Run("shield", "wait 0.25");
        // The shield effect's power starts at 2 and drops 6 a second, so after 0.25 seconds it is
        // 2 - 1.5 = 0.5.
        Near(2 - 6 * 0.25f, Obj("shieldEffect").renderer.material.GetFloat("_AllPower"));

        var hazard = Object.Instantiate(gameplay.Bass, new Vector3(5, 0, 0), Quaternion.identity);
        Run("wait 20");
        // A bass hazard still exists after 20 seconds and is destroyed within the next 0.02, as a
        // destroyed object tests false.
        Assert.True(hazard);
        Run("wait 0.02");
        Assert.False(hazard);

        var randomized = new System.Collections.Generic.HashSet<string>();
        for (var cycle = 0; cycle < 12; cycle++, Run("wait 18"))
            foreach (var kind in Kinds.Where(k => Obj(k.effect).activeInHierarchy))
            {
                var random = Script<SM_animRandomizer>(kind.effect);
                // An effect with a randomizer plays a clip drawn from its list; one without keeps
                // its own clip. Either way the clip speed is set between 0.7 and 1.5 and never to
                // 1.
                var clip = random ? random.actualAnim : Script<Animation>(kind.effect).clip;
                if (random) Assert.Contains(clip, random.animList);
                var speed = Script<Animation>(kind.effect)[clip.name].speed;
                Assert.InRange(speed, 0.7f, 1.5f);
                Assert.NotEqual(1, speed);
                randomized.Add(random ? "clip" : "speed");
            }
        // Across twelve cycles, effects of both kinds must have been seen.
        Assert.Equal(2, randomized.Count);
    }
}
