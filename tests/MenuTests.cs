/*
 * Checks the menu-side scenes through the shared GameTest harness. Each test opens a scene with
 * Open, drives it with command strings through Run, and asserts on the printed text, on live
 * objects found by name, and on prefs read back through Pref, where -1 means the key was never
 * set. The engine is reset before each test, so nothing bought or stored carries into another
 * test. Within one test, prefs do persist across scene loads, and the continue, sign-in and ads
 * tests rely on that. Timings are checked by splitting a wait just before and just after the
 * expected moment.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void SplashStartsAnalyticsAndBillingThenLoadsTheMenuAfter2Point3Seconds()
    {
        var start = Open("Splash");
        Assert.Contains("analytics session started", start);
        Assert.Contains("billing started", start);
        // The split wait brackets the load: 2.28 seconds must not reach it, and 0.02 more (2.30 in
        // all) must, so a delay that is too short fails this line and one that is too long fails
        // the next.
        Assert.DoesNotContain("scene Menu loaded", Run("wait 2.28"));
        Assert.Contains("scene Menu loaded", Run("wait 0.02"));
    }

    [Fact]
    public void MenuRegistersTheDeviceWithEscapedValuesAndShowsTheBanner()
    {
        var start = Open("Menu");
        // Spaces in the device values come out as plus signs, so the values are form-escaped; the
        // whole request, parameter order included, must match as one substring.
        Assert.Contains("web request http://www.registration.example/gcm/register.php?appname=falloutbird&appversion=1.0"
            + "&name=AndroidUser2.1&regId=regid-YOUR_GCM_SENDER_ID&email=email&devicename=Stand-in+Phone"
            + "&devicemodel=Stand-in+Model&deviceversion=Android+4.4&allowcache=false", start);
        Assert.Contains("banner shown", start);
    }

    [Fact]
    public void MenuGivesFiveFreeContinuesOnceADayOnceAHighscoreExists()
    {
        // No alert appears before any highscore exists.
        Assert.DoesNotContain("Welcome back!", Open("Menu"));
        PlayerPrefs.SetInt("highscore", 3);
        Assert.Contains("alert Welcome back!", Open("Menu"));
        // The free five bring the count to 15; the immediate reopen on the same day must neither
        // alert nor change it.
        Assert.Equal(15, Pref("continues"));
        Assert.DoesNotContain("Welcome back!", Open("Menu"));
        Assert.Equal(15, Pref("continues"));
    }

    [Fact]
    public void ThePrefsFileCarriesHighscoreAndContinuesToTheNextRun()
    {
        StartRun();
        Pass(2);
        // Dying and clicking continue spends one continue and reloads the run; every click in
        // these tests is followed by a 0.2-second wait before its result is checked.
        Run("hit Pipe", "wait 1", "click continue", "wait 0.2");
        var character = PlayerPrefs.GetString("Character", "");
        var file = Path.GetTempFileName();
        // Saving, resetting and reloading the prefs imitates quitting and relaunching; Register
        // runs again after Reset, as in the GameTest constructor, so the scene list is rebuilt
        // before anything loads.
        Engine.SavePrefs(file);
        Engine.Reset();
        Scenes.Register();
        Engine.LoadPrefs(file);
        File.Delete(file);
        Assert.Equal(9 + 5, Pref("continues")); // one spent, then the day's free ones on the reload
        // The character played before the save comes back under the LastCharacter key.
        Assert.Equal(character, PlayerPrefs.GetString("LastCharacter", ""));
        StartRun();
        // The highscore of 2 survives the relaunch: a new run that dies without passing anything
        // still shows 2.
        Assert.Contains("HighInt: 2", Run("hit Pipe", "wait 1"));
    }

    [Fact]
    public void EscapeInTheMenuQuits()
    {
        Open("Menu");
        // Commands.Run returns false here, which this test takes as the quit signal; GameTest.Run
        // discards that value, so the call is made directly.
        Assert.False(Commands.Run("escape"));
    }

    [Fact]
    public void SigningInFromTheMenuSwapsTheButtonsAndTheGameOverButtonShowsTheLeaderboard()
    {
        Open("Menu");
        Run("click googleplay", "wait 0.2");
        // The sign-in state is stored as the string "true", not as an int.
        Assert.Equal("true", PlayerPrefs.GetString("GoogleGamesAuthenticated", ""));
        Assert.False(Obj("googleplay").activeInHierarchy);
        Assert.True(Obj("GoogleSignOutButton").activeInHierarchy);
        Assert.True(Obj("GoogleSignOutButton").collider.enabled);

        StartRun();
        Pass(2);
        Run("hit Pipe", "wait 1");
        // The same googleplay name, clicked on the game-over screen, shows the leaderboard with
        // the best of 2 just reached.
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: best 2", Run("click googleplay", "wait 0.2"));
    }

    [Fact]
    public void AFailedSignInAlertsAndStoresFalse()
    {
        Open("Menu");
        // This makes the next sign-in fail: an alert appears, the string "false" is stored, and
        // the buttons stay as they were.
        PlayGameServices.FailSignInForTest();
        Assert.Contains("alert Error: Google Play Games is out of date", Run("click googleplay", "wait 0.2"));
        Assert.Equal("false", PlayerPrefs.GetString("GoogleGamesAuthenticated", ""));
        Assert.True(Obj("googleplay").activeInHierarchy);
        Assert.False(Obj("GoogleSignOutButton").activeInHierarchy);
    }

    [Fact]
    public void RemovingAdsUnpaidFailsAndTheAdsStay()
    {
        Open("Menu");
        // Without PayForTest the purchase is attempted and fails, so the button stays and
        // RemovedAds remains unset.
        var click = Run("click removeads", "wait 0.2");
        Assert.Contains("purchase falloutbird.removeads", click);
        Assert.Contains("alert Failed: Purchase failed.", click);
        Assert.DoesNotContain("banner removed", click);
        Assert.NotNull(Obj("removeads"));
        Assert.Equal(-1, Pref("RemovedAds"));
    }

    [Fact]
    public void RemovingAdsPaidByTheTestSavesItAndNoLaterSceneShowsABanner()
    {
        Open("Menu");
        // PayForTest lets this product's purchase succeed. The pref becomes 1, the button is
        // destroyed, and the banner stays away in later menu opens and at game over.
        IAP.PayForTest("falloutbird.removeads");
        var click = Run("click removeads", "wait 0.2");
        Assert.Contains("banner removed", click);
        Assert.Contains("alert Success!: Purchase successful", click);
        Assert.Equal(1, Pref("RemovedAds"));
        Assert.Null(Obj("removeads"));
        Assert.DoesNotContain("banner shown", Open("Menu"));
        StartRun();
        Assert.DoesNotContain("banner shown", Run("hit Bounds", "wait 1"));
    }

    [Fact]
    public void ButtonsLoadTheirScenesAndEscapeLeavesARun()
    {
        Open("Menu");
        Assert.Contains("scene ChooseMode loaded", Run("click play", "wait 0.2"));
        Assert.Contains("scene Gameplay loaded", Run("click playclassic", "wait 0.2"));
        // Hitting the bounds and waiting one second reaches the game-over screen, where replay and
        // menu are clicked. Escape during a run goes back to the menu after one short wait, while
        // escape in the menu quits.
        Assert.Contains("scene Gameplay loaded", Run("hit Bounds", "wait 1", "click replay", "wait 0.2"));
        Assert.Contains("scene Menu loaded", Run("escape", "wait 0.02"));
        Open("ChooseMode");
        Assert.Contains("scene GameplayStorm loaded", Run("click playstorm", "wait 0.2"));
        Assert.Contains("scene Menu loaded", Run("hit Bounds", "wait 1", "click menu", "wait 0.2"));
    }

    [Fact]
    public void GamecenterRestoreAndMoregamesAreRemovedAtStart()
    {
        Open("Menu");
        // These three are destroyed when the menu starts. Clicking a name with no live object
        // prints a line saying so and does not throw.
        Assert.Null(Obj("gamecenter"));
        Assert.Null(Obj("restore"));
        Assert.Null(Obj("moregames"));
        Assert.Contains("no moregames", Run("click moregames"));
    }

    [Fact]
    public void RateBuyAndHomageOpenTheirPages()
    {
        Open("Menu");
        Assert.Contains("open URL http://play.google.com/store/apps/details?id=APP_PACKAGE_ID", Run("click rate", "wait 0.2"));
        // The music link is matched only up to its id parameter.
        Assert.Contains("open URL https://play.google.com/store/music/album?id=", Run("click buy", "wait 0.2"));
        Assert.Contains("open URL http://www.homage.example/", Run("click homage", "wait 0.2"));
    }

    [Fact]
    public void ShareUnlocksAchievement28AndShares()
    {
        StartRun();
        // Share is clicked on the game-over screen and also unlocks achievement 28.
        var share = Run("hit Bounds", "wait 1", "click share", "wait 0.2");
        Assert.Contains("achievement unlocked 28", share);
        Assert.Contains("shared on Facebook", share);
    }
}
