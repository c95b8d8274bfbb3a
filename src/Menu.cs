/*
 * Sets up the main menu scene: it logs the screen, requests store product data, prompts for a
 * review, and starts Play Games sign-in and push registration. It also shows a banner unless ads
 * were removed and grants the daily bonus continues. Play Games events switch between the sign-in
 * and sign-out buttons and record the result in PlayerPrefs. A successful push registration
 * reports the device to a web endpoint.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

[System.Serializable]
public class Menu : MonoBehaviour
{
	private int startupTime;
	private int secondsSinceLastStart;
	public GameObject GoogleSignInButton;
	public GameObject GoogleSignOutButton;
	public string AppVersion;
	public Menu()
	{
		AppVersion = "1.0";
	}
	
	public virtual void Start()
	{
		if (GameObject.Find("GoogleAnalytics") != null)
			GameObject.Find("GoogleAnalytics").SendMessage("LogScreen", "Main Menu");
		
		string[] products = new string[]
		{
			"falloutbird.removeads",
			"falloutbird.continue"
		};
		
		string[] consumables = new string[]
		{
			"falloutbird.removeads",
			"falloutbird.continue"
		};
		
		IAP.requestProductData(consumables, products, delegate( List<IAPProduct> productList )
	    {
	        Debug.Log( "Product list received" );
		});
		
		EtceteraAndroid.askForReview (5, 24, 48, "Having fun?", "Please consider reviewing our app!", false);
		
		PlayGameServices.init( "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com", true, true, true );
		GPGPlayerInfo localPlayer = PlayGameServices.getLocalPlayerInfo();
		
		// Subscribed in Start and removed in OnDestroy, while the Play Games handlers follow
		// OnEnable and OnDisable.
		GoogleCloudMessagingManager.registrationSucceededEvent += gcmRegistrationSucceeded;
		
		GoogleCloudMessaging.checkForNotifications();
		
		Debug.Log ("Checked for notifications");
		GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");
		Debug.Log ("Attempted registration with GCM");

		if (PlayerPrefs.GetInt("RemovedAds", 0) == 0)
		{
			AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
			AdMobAndroid.createBanner("YOUR_BANNER_AD_UNIT_ID", AdMobAndroidAd.phone320x50, AdMobAdPlacement.TopCenter);
		}
		
		startupTime = (int)(System.DateTime.UtcNow - new System.DateTime(1970,1,1)).TotalSeconds;
		secondsSinceLastStart = startupTime - PlayerPrefs.GetInt("lastStartup", 0);
		
		if (secondsSinceLastStart > 86400)
		{
			Debug.Log ("a day has passed");
		}
		
		//Free continue logic
		
		if (startupTime-PlayerPrefs.GetInt("lastFreeContinues", 0) > 86400 && PlayerPrefs.GetInt("highscore", 0) != 0)
		{
			// Same rule and keys as Gameplay.Start, so one grant per day covers both scenes; an
			// unset continues count reads as 10.
			PlayerPrefs.SetInt ("lastFreeContinues", startupTime);
			PlayerPrefs.SetInt ("continues", PlayerPrefs.GetInt ("continues", 10)+5);
			EtceteraAndroid.showAlert ("Welcome back!", "Here's 5 free Continues as a thank you for playing daily!", "Ok");
			Debug.Log ("added free continues");
		}
		
		
		PlayerPrefs.SetInt ("lastStartup", startupTime);
	}

	// Listen to all the events of the GPGManager
	public virtual void OnEnable()
	{	
		//Subscribe to the event that will be fired if auth succeeds
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += authenticationFailedEvent;
		GPGManager.userSignedOutEvent += userSignedOutEvent;
	}
	
	
	public virtual void OnDisable()
	{
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
		GPGManager.userSignedOutEvent -= userSignedOutEvent;
	}
	
	public virtual void OnDestroy()
	{
		GoogleCloudMessagingManager.registrationSucceededEvent -= gcmRegistrationSucceeded;
	}
	
	// This is fired if you are authed or if there is not in app browser or if the user just passed through the in app user consent screen
	public virtual void authenticationSucceededEvent(object param)
	{
		Debug.Log( "authenticationSucceededEvent: " + param );
		// All three sign-in handlers write this flag as the string "true" or "false".
		PlayerPrefs.SetString("GoogleGamesAuthenticated", "true");
		GoogleSignInButton.SetActive(false);
		GoogleSignOutButton.SetActive(true);
		// The sign-out button's collider is enabled explicitly so it takes taps once shown.
		GoogleSignOutButton.collider.enabled = true;
	}

	// This is fired if auth fails
	public virtual void authenticationFailedEvent(object error)
	{
		Debug.Log( "authenticationFailedEvent: " + error );
		PlayerPrefs.SetString("GoogleGamesAuthenticated", "false");
		GoogleSignOutButton.SetActive(false);
		GoogleSignInButton.SetActive(true);
	}

	public virtual void userSignedOutEvent()
	{
		Debug.Log( "userSignedOutEvent" );
		PlayerPrefs.SetString("GoogleGamesAuthenticated", "false");
		GoogleSignOutButton.SetActive(false);
		GoogleSignInButton.SetActive(true);
	}
	
	public virtual void gcmRegistrationSucceeded(object regId)
	{
		Debug.Log(regId);
		Debug.Log ("Google Cloud Messaging");
		// Builds a GET query from the app version, registration ID and device fields, escaping all
		// but the ID. Constructing WWW starts the request, and the response is not read.
		new WWW("http://www.registration.example/gcm/register.php?appname=falloutbird&appversion="+WWW.EscapeURL(string.Empty+AppVersion)+"&name=AndroidUser2.1&regId="+regId+"&email=email&devicename="+WWW.EscapeURL(string.Empty+SystemInfo.deviceName)+"&devicemodel="+WWW.EscapeURL(string.Empty+iPhoneSettings.generation)+"&deviceversion="+WWW.EscapeURL(string.Empty+iPhoneSettings.systemVersion)+"&allowcache=false");
	}
	
	public virtual void remoteRegistrationSucceeded(object deviceToken)
	{
	}
	
	public virtual void Update () 
	{
		// Escape quits from the menu, while in Gameplay it loads this scene.
		if (Input.GetKeyDown(KeyCode.Escape)) 
			Application.Quit();
	}
}
