/*
 * Covers a classic run from the first tap through death and continue. StartRun opens Gameplay and
 * taps; Pass scores hazards one at a time; "hit Pipe" or "hit Bounds" followed by a one-second
 * wait reaches the game-over screen. Hazards are found among the live cloned objects, so their
 * counts and positions come from the scene, not from script fields. Prefs set before StartRun
 * stand for earlier sessions, such as the counts of deaths, continues and kills and the last
 * character. The assertions read those prefs back to check what a death or a continue wrote.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    /// <summary>
    /// Every clone except the shield pickup counts as a hazard.
    /// </summary>
    static GameObject[] Hazards => Engine.Objects.Where(o => o.name.EndsWith("(Clone)") && o.name != "Shield(Clone)").ToArray();

    [Fact]
    public void TheFirstTapStartsTheRunAndLaterTapsFlap()
    {
        Open("Gameplay");
        // A full second before the first tap spawns nothing.
        Run("wait 1");
        Assert.Empty(Hazards);
        Run("tap");
        Assert.False(Obj("GetReady").activeInHierarchy);
        Assert.True(Script<CameraPan>("Main Camera").pan);
        // The tap hides GetReady, starts the camera pan and places the first hazard at x 17, but
        // leaves the vertical speed at 0; only a later touch flaps, setting it to 6.
        Assert.Equal(17, Hazards.Single().transform.position.x);
        Assert.Equal(0, Script<Rigidbody2D>("Player").velocity.y);
        Assert.Contains("sound flap", Run("touch"));
        Assert.Equal(6, Script<Rigidbody2D>("Player").velocity.y);
    }

    [Fact]
    public void PassingAHazardScoresAndBringsTheNextOne13Ahead()
    {
        StartRun();
        var pass = Run("pass");
        Assert.Contains("ScoreText: 1", pass);
        Assert.Contains("sound checkpoint", pass);
        // Right after a pass the next hazard has not come yet.
        Assert.Single(Hazards);
        Run("wait 0.5");
        // After 0.5 seconds the next one stands 13 units ahead of the player, within Near's 0.01
        // tolerance. Pass waits 0.6 seconds for this reason: passing again at once prints "no
        // hazard".
        Near(X("Player") + 13, Hazards.Last().transform.position.x);
        Assert.Contains("no hazard", Run("pass", "pass"));
    }

    [Theory]
    [InlineData("Pipe")]
    [InlineData("Bounds")]
    public void AHitEndsTheRunOnce(string what)
    {
        StartRun();
        Pass(5);
        // Both ways of dying must behave alike. Five passes give 5, which unlocks achievement 13
        // but not 14.
        var death = Run("hit " + what, "wait 1");
        Assert.Contains("sound die", death);
        Assert.Contains("HighInt: 5", death);
        Assert.Contains("ScoreInt: 5", death);
        Assert.Contains("achievement unlocked 13", death);
        Assert.DoesNotContain("achievement unlocked 14", death);
        Assert.DoesNotContain("has no receiver", death);
        Assert.Equal(5, Pref("highscore"));
        Assert.Equal(new Vector3(0, 0, 0).ToString(), Obj("GameOver").transform.position.ToString());
        Assert.False(Script<CameraPan>("Main Camera").pan);
        // Once dead, further hits print nothing, and the interstitial counter shows a single
        // death, so a death is handled only once.
        Assert.Equal("", Run("hit Pipe", "hit Bounds", "wait 1"));
        Assert.Equal(1, Pref("deathsSinceInterstitial"));
    }

    [Fact]
    public void ALowerScoreKeepsTheHighscoreAndTheLeaderboardKeepsTheBest()
    {
        PlayerPrefs.SetInt("highscore", 9);
        // The string "true" makes the game-over googleplay button open the leaderboard without
        // signing in; the submitted 9 stands for an earlier best that a score of 1 must not
        // replace.
        PlayerPrefs.SetString("GoogleGamesAuthenticated", "true");
        PlayGameServices.submitScore("YOUR_LEADERBOARD_ID", 9);
        StartRun();
        Pass(1);
        var death = Run("hit Pipe", "wait 1");
        Assert.Contains("HighInt: 9", death);
        Assert.Contains("ScoreInt: 1", death);
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: best 9", Run("click googleplay", "wait 0.2"));
    }

    [Fact]
    public void TheDeathShakesTheCameraBackToItsPlaceAndPausesTheScroll()
    {
        StartRun();
        // The camera position is taken after a second of panning.
        Run("wait 1");
        var camera = Obj("Main Camera").transform.position;
        var scroll = Obj("Background").renderer.material.GetTextureOffset("_MainTex");
        Run("hit Pipe");
        Assert.NotEqual(camera.ToString(), Obj("Main Camera").transform.position.ToString());
        Run("wait 1");
        // One second after the hit, the camera is back at its exact pre-hit position and the
        // background offset has not moved, so both the pan and the scroll stopped at the hit.
        Assert.Equal(camera.ToString(), Obj("Main Camera").transform.position.ToString());
        Assert.Equal(scroll, Obj("Background").renderer.material.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void TheTenthDeathShowsAnInterstitialUnlessAdsWereRemoved()
    {
        // Starting from 8, the ninth death shows no ad; the tenth requests and shows one and
        // resets the counter to 0.
        PlayerPrefs.SetInt("deathsSinceInterstitial", 8);
        StartRun();
        Assert.DoesNotContain("interstitial", Run("hit Pipe", "wait 1"));
        StartRun();
        var tenth = Run("hit Pipe", "wait 1");
        Assert.Contains("interstitial requested", tenth);
        Assert.Contains("interstitial shown", tenth);
        Assert.Equal(0, Pref("deathsSinceInterstitial"));

        PlayerPrefs.SetInt("deathsSinceInterstitial", 9);
        // With ads removed, the death that would be the tenth shows nothing and the counter stays
        // at 9 without advancing.
        PlayerPrefs.SetInt("RemovedAds", 1);
        StartRun();
        Assert.DoesNotContain("interstitial", Run("hit Pipe", "wait 1"));
        Assert.Equal(9, Pref("deathsSinceInterstitial"));
    }

    [Fact]
    public void AContinueSpendsOneAndResumesTheRunWithScoreAndCharacter()
    {
        StartRun();
        Pass(3);
        Run("hit Pipe", "wait 1");
        var character = PlayerPrefs.GetString("Character", "");
        var resumed = Run("click continue", "wait 0.2");
        // The label shows 9 left after the spend. Gameplay reloads with score 3 and the same
        // character, skips GetReady and clears hasDied, so the next pass makes 4 and the highscore
        // becomes 4.
        Assert.Contains("Label: 9", resumed);
        Assert.Contains("scene Gameplay loaded", resumed);
        Assert.Contains("ScoreText: 3", resumed);
        Assert.Equal(character, PlayerPrefs.GetString("Character", ""));
        Assert.False(Obj("GetReady").activeInHierarchy);
        Assert.False(Script<Gameplay>("Gameplay").hasDied);
        Assert.Contains("ScoreText: 4", Run("pass"));
        Assert.Contains("HighInt: 4", Run("hit Pipe", "wait 1"));
    }

    [Fact]
    public void WithNoContinuesLeftTheUnpaidPurchaseFails()
    {
        // At zero, continue tries to buy falloutbird.continue; without PayForTest it fails, no
        // scene loads and the count stays 0.
        PlayerPrefs.SetInt("continues", 0);
        Open("Menu");
        StartRun();
        Run("hit Pipe", "wait 1");
        var click = Run("click continue", "wait 0.2");
        Assert.Contains("purchase falloutbird.continue", click);
        Assert.Contains("alert Failed: Purchase failed.", click);
        Assert.DoesNotContain("scene", click);
        Assert.Equal(0, Pref("continues"));
    }

    [Fact]
    public void BoughtContinuesSetTheCountToTen()
    {
        PlayerPrefs.SetInt("continues", 0);
        Open("Menu");
        IAP.PayForTest("falloutbird.continue");
        StartRun();
        Run("hit Pipe", "wait 1");
        // Both the label and the pref read 10, so the bought batch replaces the zero and the click
        // that bought it spends nothing.
        Assert.Contains("Label: 10", Run("click continue", "wait 0.2"));
        Assert.Equal(10, Pref("continues"));
    }

    [Fact]
    public void TheShieldPickupGivesFiveSecondsOfShieldOnce()
    {
        var gameplay = StartRun();
        // Passes hazards until a shield pickup has spawned, giving up after 100 tries; the missing
        // object tests as false through Unity's object truth check.
        for (var i = 0; i < 100 && !Obj("Shield(Clone)"); i++) Pass(1);
        var pickup = Run("shield");
        Assert.Contains("sound shield", pickup);
        Assert.True(gameplay.isInvincible);
        Assert.True(Obj("shieldEffect").activeInHierarchy);
        Run("wait 3");
        // A second pickup one unit ahead, three seconds into the shield, is taken without the
        // sound, so an active shield is not refreshed and still ends five seconds after the first
        // pickup.
        Object.Instantiate(gameplay.Shield, new Vector3(X("Player") + 1, 0, 0), Quaternion.identity);
        Assert.DoesNotContain("sound shield", Run("shield"));
        Run("wait 2");
        Assert.False(gameplay.isInvincible);
        Assert.False(Obj("shieldEffect").activeInHierarchy);
        // By then no pickup remains to collect.
        Assert.Contains("no Shield", Run("shield"));
    }

    [Fact]
    public void TheCharacterPickSetsTheHazardKindAndItsKillCounter()
    {
        StartRun();
        var character = PlayerPrefs.GetString("Character", "");
        // Each character is paired with the hazard kind it spawns.
        var kind = new[] { ("Pete", "Bass"), ("Patrick", "Mic"), ("Andy", "Cymbal"), ("Joe", "Guitar") }.Single(c => c.Item1 == character).Item2;
        Assert.Equal(kind + "(Clone)", Hazards.Single().name);
        // Starting a run counts one kill for the picked character, under Killed followed by its
        // name.
        Assert.Equal(1, Pref("Killed" + character));
    }

    [Fact]
    public void AContinuedRunKeepsTheLastCharacterAndKillAchievementsComeAt25And50()
    {
        // With Continued at 2, the opened Gameplay uses LastCharacter instead of picking one: for
        // Joe it shows Sprite2 and spawns guitars.
        PlayerPrefs.SetInt("Continued", 2);
        PlayerPrefs.SetString("LastCharacter", "Joe");
        PlayerPrefs.SetInt("KilledJoe", 24);
        Open("Gameplay");
        Assert.True(Obj("Sprite2").activeInHierarchy);
        Assert.Equal("Guitar(Clone)", Hazards.Single().name);
        var death = Run("hit Pipe", "wait 1");
        // From 24 kills this run reaches 25 and unlocks 26 but not 27; from 49, the run reaches 50
        // and unlocks 27.
        Assert.Contains("achievement unlocked 26", death);
        Assert.DoesNotContain("achievement unlocked 27", death);

        PlayerPrefs.SetInt("Continued", 2);
        PlayerPrefs.SetInt("KilledJoe", 49);
        Open("Gameplay");
        Assert.Contains("achievement unlocked 27", Run("hit Pipe", "wait 1"));
    }
}
