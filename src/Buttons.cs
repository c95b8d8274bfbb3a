/*
 * Drives buttons from one component, where the string action chosen in the inspector picks what
 * each button instance does. Start adjusts the button when its scene loads: it removes some
 * buttons, sets toggle sprites from saved preferences and shows the remaining continue count. A
 * click, from OnClick or OnMouseDown, runs the ClickAction coroutine. That coroutine plays a short
 * press animation, then falls through a chain of string checks to load scenes, toggle sound, spend
 * or buy continues, start purchases or open links. Saved preferences (audio, sfx, continues,
 * RemovedAds, GoogleGamesAuthenticated) are the state shared between Start, clicks and the
 * purchase and sign-in callbacks.
 */
using System;

[Serializable]
public class Buttons : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Sprite shown when the controlled sound setting is off; AudioToggle and SFXToggle both use
    /// this pair of sprites.
    /// </summary>
    public UnityEngine.Sprite AudioOff;
    
    public UnityEngine.Sprite AudioOn;
    
    /// <summary>
    /// Selects the button's behaviour by exact, case-sensitive string match in Start, OnEnable,
    /// OnDisable and ClickAction.
    /// </summary>
    public string action;
    
    public Buttons()
    {
        // Empty by default, so until a value is set no action branch matches and a click only
        // plays the press animation.
        action = string.Empty;
    }
    
    public virtual void Start()
    {
        // These three kinds of button are destroyed as soon as they start.
        if (action == "gamecenter")
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        if (action == "restore")
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        if (action == "moregames")
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        if (action == "AudioToggle")
        {
            // A saved 1 means on, and 1 is also the default when nothing is saved, so only an
            // explicit 0 shows the off sprite.
            if (UnityEngine.PlayerPrefs.GetInt("audio", 1) == 0)
            {
                ((UI2DSprite)GetComponent(typeof(UI2DSprite))).sprite2D = AudioOff;
            }
            else
            {
                ((UI2DSprite)GetComponent(typeof(UI2DSprite))).sprite2D = AudioOn;
            }
        }

        if (action == "SFXToggle")
        {
            if (UnityEngine.PlayerPrefs.GetInt("sfx", 1) == 0)
            {
                ((UI2DSprite)GetComponent(typeof(UI2DSprite))).sprite2D = AudioOff;
            }
            else
            {
                ((UI2DSprite)GetComponent(typeof(UI2DSprite))).sprite2D = AudioOn;
            }
        }

        // The ads button stays only while RemovedAds is not 1; a purchase or restore sets it to 1,
        // so from the next scene load the button is removed here.
        if (action == "removeads" && UnityEngine.PlayerPrefs.GetInt("RemovedAds", 0) == 1)
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        // Shows the continues left, defaulting to 10 for a player who has never used one; the
        // label is looked up by the hierarchy path ContinueBadge/Label.
        if (action == "continue")
        {
            ((UILabel) UnityEngine.GameObject.Find("ContinueBadge/Label")
                    .GetComponent(typeof(UILabel)))
                .text = UnityEngine.PlayerPrefs.GetInt("continues", 10).ToString();
        }
    }
    
    public virtual void Update()
    {
    }
    
    public virtual void OnClick()
    {
        // Both click paths start the same coroutine, so each delivered event runs one full
        // ClickAction.
        StartCoroutine(ClickAction());
    }
    
    public virtual void OnMouseDown()
    {
        StartCoroutine(ClickAction());
    }
    
    public virtual void OnEnable()
    {
        // Only the sign-in button listens to the sign-in events; the matching removal in OnDisable
        // keeps a disabled or destroyed button from still being called.
        if (action == "googleplay")
        {
            GPGManager.authenticationSucceededEvent += this.authenticationSucceededEvent;
            GPGManager.authenticationFailedEvent += this.authenticationFailedEvent;
            GPGManager.userSignedOutEvent += this.userSignedOutEvent;
        }
    }
    
    public virtual void OnDisable()
    {
        if (action == "googleplay")
        {
            GPGManager.authenticationSucceededEvent -= this.authenticationSucceededEvent;
            GPGManager.authenticationFailedEvent -= this.authenticationFailedEvent;
            GPGManager.userSignedOutEvent -= this.userSignedOutEvent;
        }
    }

    public virtual void authenticationSucceededEvent(object param)
    {
        UnityEngine.Debug.Log("authenticationSucceededEvent: " + param);
        // Stored as a string that ClickAction compares with "false" to choose between signing in
        // and opening the leaderboard.
        UnityEngine.PlayerPrefs.SetString("GoogleGamesAuthenticated", "true");
    }
    
    public virtual void authenticationFailedEvent(object error)
    {
        UnityEngine.Debug.Log("authenticationFailedEvent: " + error);
        // Every failure shows the same message whatever the error holds, and marks the player as
        // signed out.
        EtceteraAndroid.showAlert("Error", "Google Play Games is out of date", "OK");
        UnityEngine.PlayerPrefs.SetString("GoogleGamesAuthenticated", "false");
    }
    
    public virtual void userSignedOutEvent()
    {
        UnityEngine.Debug.Log("userSignedOutEvent");
        UnityEngine.PlayerPrefs.SetString("GoogleGamesAuthenticated", "false");
    }
    
    public virtual void BuyContinues()
    {
        // Buys one consumable pack; success sets the count to 10 rather than adding to it, so
        // buying with 0 left gives exactly 10.
        string item = "falloutbird.continue";
        IAP.purchaseConsumableProduct(item, delegate(bool success)
        {
            UnityEngine.Debug.Log("purchase success: " + success);
            if (success)
            {
                UnityEngine.PlayerPrefs.SetInt("continues", 10);
                ((UILabel)UnityEngine.GameObject.Find("ContinueBadge/Label")
                        .GetComponent(typeof(UILabel)))
                    .text = "10";
                EtceteraAndroid.showAlert("Success!", "Purchase successful", "Ok");
            }
            else
            {
                EtceteraAndroid.showAlert("Failed", "Purchase failed.", "Ok");
            }
        });
    }
    
    public virtual System.Collections.IEnumerator ClickAction()
    {
        UnityEngine.Debug.Log("button click");
        // The music toggle skips the press animation; every other action, including an empty one,
        // dips the button 0.05 units for 0.1 seconds before acting.
        if (action != "AudioToggle")
        {
            UnityEngine.Vector3 pressed = transform.position;
            pressed.y = transform.position.y - 0.05f;
            transform.position = pressed;
            yield return new UnityEngine.WaitForSeconds(0.1f);
            // The position is read again after the wait, so only the 0.05 offset is undone and any
            // other movement during the wait is kept.
            UnityEngine.Vector3 released = transform.position;
            released.y = transform.position.y + 0.05f;
            transform.position = released;
        }

        string productId = string.Empty;
        // The purchase call returns at once and its delegate runs later; meanwhile the coroutine
        // goes on through the remaining checks, none of which match this action.
        if (action == "removeads")
        {
            productId = "falloutbird.removeads";
            GoogleIAB.consumeProduct("falloutbird.removeads");
            IAP.purchaseNonconsumableProduct(productId, delegate(bool success)
            {
                UnityEngine.Debug.Log("purchase success: " + success);
                if (success)
                {
                    // Saving this flag is what keeps the button removed on later loads, through
                    // the check in Start.
                    UnityEngine.PlayerPrefs.SetInt("RemovedAds", 1);
                    AdMobAndroid.destroyBanner();
                    EtceteraAndroid.showAlert(
                        "Success!",
                        "Purchase successful",
                        "Ok"
                    );
                    UnityEngine.Object.Destroy(gameObject);
                }
                else
                {
                    EtceteraAndroid.showAlert("Failed", "Purchase failed.", "Ok");
                }
            });
        }

        // Branches that load a scene or finish their work end with yield break; the others fall
        // through to checks that cannot match the same action.
        if (action == "play")
        {
            UnityEngine.Application.LoadLevel("ChooseMode");
            yield break;
        }

        if (action == "continue")
        {
            // At zero or below, a click buys more instead of spending one. For example, with 1
            // left a click saves 0, shows "0" and sends Rebirth; the next click opens the
            // purchase.
            if (UnityEngine.PlayerPrefs.GetInt("continues", 10) <= 0)
            {
                BuyContinues();
                yield break;
            }

            UnityEngine.PlayerPrefs.SetInt("continues",
                UnityEngine.PlayerPrefs.GetInt("continues", 10) - 1);
            ((UILabel) UnityEngine.GameObject.Find("ContinueBadge/Label")
                    .GetComponent(typeof(UILabel)))
                .text = UnityEngine.PlayerPrefs.GetInt("continues", 10).ToString();
            // Rebirth is invoked by name on the object called Gameplay only after the count is
            // lowered, so the badge already shows the new value.
            UnityEngine.GameObject.Find("Gameplay").SendMessage("Rebirth");
        }

        if (action == "replay")
        {
            // Reloads the current scene by its index.
            UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
            yield break;
        }

        if (action == "menu")
        {
            UnityEngine.Application.LoadLevel("Menu");
            yield break;
        }

        if (action == "playclassic")
        {
            // The object named MusicManagerActive is removed before the gameplay scene loads; the
            // storm branch below does the same.
            UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("MusicManagerActive"));
            UnityEngine.Application.LoadLevel("Gameplay");
            yield break;
        }

        if (action == "playstorm")
        {
            UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("MusicManagerActive"));
            UnityEngine.Application.LoadLevel("GameplayStorm");
            yield break;
        }

        if (action == "buy")
        {
            UnityEngine.Application.OpenURL(
                "https://play.google.com/store/music/album?id=Bqea4hesoeb36iumm6hsp5qyf6e&tid=song-Tcwsrgxhp73jwa45dafdkewau6i&hl=en"
            );
        }

        if (action == "SFXToggle")
        {
            // Flips the saved setting: 0 becomes 1 with unmute, and anything else becomes 0 with
            // mute. The sprite follows, so Start shows the same state on the next load.
            if (UnityEngine.PlayerPrefs.GetInt("sfx", 1) == 0)
            {
                UnityEngine.GameObject.Find("SoundManager").SendMessage("unmute");
                UnityEngine.PlayerPrefs.SetInt("sfx", 1);
                ((UI2DSprite)GetComponent(typeof(UI2DSprite))).sprite2D = AudioOn;
            }
            else
            {
                UnityEngine.GameObject.Find("SoundManager").SendMessage("mute");
                UnityEngine.PlayerPrefs.SetInt("sfx", 0);
                ((UI2DSprite)GetComponent(typeof(UI2DSprite))).sprite2D = AudioOff;
            }
        }

        if (action == "AudioToggle")
        {
            // Same flip for music, sent to MusicManagerActive instead of SoundManager.
            if (UnityEngine.PlayerPrefs.GetInt("audio", 1) == 0)
            {
                UnityEngine.GameObject.Find("MusicManagerActive").SendMessage("unmute");
                UnityEngine.PlayerPrefs.SetInt("audio", 1);
                ((UI2DSprite)GetComponent(typeof(UI2DSprite))).sprite2D = AudioOn;
            }
            else
            {
                UnityEngine.GameObject.Find("MusicManagerActive").SendMessage("mute");
                UnityEngine.PlayerPrefs.SetInt("audio", 0);
                ((UI2DSprite)GetComponent(typeof(UI2DSprite))).sprite2D = AudioOff;
            }
        }

        if (action == "moregames")
        {
            PlayHavenManager.instance.ContentRequest("more_games");
            yield break;
        }

        if (action == "restore")
        {
            // The callback can run once per restored product; only the ad-removal product sets a
            // flag.
            IAP.restoreCompletedTransactions(delegate(string restoredProduct)
            {
                UnityEngine.Debug.Log("restored purchased product: " + restoredProduct);
                if (restoredProduct == "falloutbird.removeads")
                {
                    UnityEngine.PlayerPrefs.SetInt("RemovedAds", 1);
                }
            });
            yield break;
        }

        if (action == "homage")
        {
            UnityEngine.Application.OpenURL("http://www.homage.example/");
        }

        if (action == "share")
        {
            // Counts toward an achievement before handing the share to FBManager; BroadcastMessage
            // also reaches that object's children.
            UnityEngine.GameObject.Find("Achievements").SendMessage("CountAchievement", 28);
            UnityEngine.Debug.Log("Pressed share button");
            UnityEngine.GameObject.Find("FBManager")
                .BroadcastMessage("shareButton");
            yield break;
        }

        if (action == "rate")
        {
            UnityEngine.Application.OpenURL(
                "http://play.google.com/store/apps/details?id=APP_PACKAGE_ID");
            yield break;
        }

        if (action == "googleplay")
        {
            UnityEngine.Debug.Log("google play");
            // Until a success event has saved "true", including on first run when the default
            // "false" comes back, the button signs in; after that it shows the all-time
            // leaderboard.
            if (UnityEngine.PlayerPrefs.GetString("GoogleGamesAuthenticated", "false") == "false")
            {
                PlayGameServices.authenticate();
            }
            else
            {
                PlayGameServices.showLeaderboard("YOUR_LEADERBOARD_ID",
                    GPGLeaderboardTimeScope.AllTime);
            }

            yield break;
        }

        if (action == "gamecenter")
        {
            UnityEngine.Debug.Log("gamecenter");
            yield break;
        }
    }
    
    public virtual void Main()
    {
    }
}
