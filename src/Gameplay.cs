/*
 * Runs one round of a tap-to-fly game: taps start the round or set the player's upward speed,
 * hazards spawn ahead of the player one at a time, and death updates scores, achievements, ads and
 * the game-over screen. The first tap, or a continued score, calls StartGame, which adds physics
 * and spawns the first hazard. Each Passed message then raises the score and spawns the next
 * hazard, so the hazards form a chain. hasDied gates Flap before the round starts and after Died.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Gameplay : MonoBehaviour
{
	private int startupTime;
	private int secondsSinceLastStart;
	
	private GameObject Player;
	private GameObject SoundManager;
	public GameObject Guitar;
	public GameObject Bass;
	public GameObject Mic;
	public GameObject Cymbal;
	/// <summary>
	/// True during ActivateInvincible's five seconds; SpawnPipe offers no shield then.
	/// </summary>
	public bool isInvincible;
	public string gameMode;
	private GameObject Achievements;
	public GameObject Shield;
	/// <summary>
	/// Held true for seven seconds after SpawnPipe places a shield, so shields do not spawn close
	/// together.
	/// </summary>
	public bool recentInvincibility;
	
	/// <summary>
	/// hasDied starts true so the first tap goes to StartGame rather than pushing the player.
	/// </summary>
	public Gameplay()
	{
		gameMode = "classic";
		hasDied = true;
		stormType = "none";
	}
	
	public UILabel ScoreText;
	public int score;
	public bool hasDied;
	public GameObject shieldEffect;
	public GameObject InsaneMode;
	
	public virtual void Start()
	{
		
		// With no Achievements object, achievement messages go to the object named Gameplay.
		if (GameObject.Find("Achievements") != null)
		{
			Achievements = GameObject.Find("Achievements");
		}
		else
		{
			Achievements = GameObject.Find ("Gameplay");
		}
		
		Player = GameObject.Find("Player");
		SoundManager = GameObject.Find("SoundManager");
		if (PlayerPrefs.GetInt("RemovedAds", 0) == 0)
		{
			AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
			AdMobAndroid.createBanner("YOUR_BANNER_AD_UNIT_ID", AdMobAndroidAd.phone320x50, AdMobAdPlacement.TopCenter);
		}
		
		if (GameObject.Find("GoogleAnalytics") != null)
		{
			if (gameMode == "classic")
				GameObject.Find("GoogleAnalytics").SendMessage("LogScreen", "Gameplay");
			if (gameMode == "storm")
				GameObject.Find("GoogleAnalytics").SendMessage("LogScreen", "GameplayStorm");
		}
		
		ScoreText = GameObject.Find("ScoreText").GetComponent("UILabel") as UILabel;
		
		// A positive Continued is the score Rebirth saved before reloading. It is restored, then
		// cleared so later loads start at zero, and the round starts without a tap. A saved 0
		// fails the test, so that round waits for a tap.
		if (PlayerPrefs.GetInt("Continued", 0) > 0)
		{
			score = PlayerPrefs.GetInt("Continued", 0);
			ScoreText.text = score.ToString();
			PlayerPrefs.SetInt("Continued", 0);
			
			StartGame ();
		}
		
		// Unix seconds; 86400 below is one day.
		startupTime = (int)(System.DateTime.UtcNow - new System.DateTime(1970,1,1)).TotalSeconds;
		secondsSinceLastStart = startupTime - PlayerPrefs.GetInt("lastStartup", 0);
		
		if (secondsSinceLastStart > 86400)
		{
			Debug.Log ("a day has passed");
		}
		
		// Daily bonus: after more than a day since the last grant, and only with a nonzero high
		// score, add five continues. An unset count reads as 10, so the first grant gives 15. Menu
		// runs the same check on the same keys, so one grant per day covers both scenes.
		if (startupTime-PlayerPrefs.GetInt("lastFreeContinues", 0) > 86400 && PlayerPrefs.GetInt("highscore", 0) != 0)
		{
			PlayerPrefs.SetInt ("lastFreeContinues", startupTime);
			PlayerPrefs.SetInt ("continues", PlayerPrefs.GetInt ("continues", 10)+5);
			EtceteraAndroid.showAlert ("Welcome back!", "Here's 5 free Continues as a thank you for playing daily!", "Ok");
			Debug.Log ("added free continues");
		}
		
		PlayerPrefs.SetInt ("lastStartup", startupTime);
	}
	
	/// <summary>
	/// Places the next hazard for the selected character 13 units ahead of the player, and with 1
	/// chance in 15 a shield 7 units ahead.
	/// </summary>
	public virtual IEnumerator SpawnPipe()
	{
		// Integer Random.Range excludes the maximum, so y is -4, -3 or -2.
		int randomY = Random.Range(-4, -1);
		Vector3 newPosition = new Vector3(11+Player.transform.position.x+2, randomY, 0);
		
		// An unset character reads as the first branch's name; an unknown name spawns no hazard.
		if (PlayerPrefs.GetString("Character", "Pete") == "Pete")
		{
			Instantiate(Bass,newPosition,Quaternion.identity);
		}
		if (PlayerPrefs.GetString("Character", "Pete") == "Patrick")
		{
			Instantiate(Mic,newPosition,Quaternion.identity);
		}
		if (PlayerPrefs.GetString("Character", "Pete") == "Andy")
		{
			Instantiate(Cymbal,newPosition,Quaternion.identity);
		}
		if (PlayerPrefs.GetString("Character", "Pete") == "Joe")
		{
			Instantiate(Guitar,newPosition,Quaternion.identity);
		}
		
		// Only 5 out of 0 to 14 places a shield.
		int randomShield = Random.Range(0, 15);
		
		Vector3 shieldPosition = new Vector3(5+Player.transform.position.x+2, 0, 0);
		
		if (randomShield == 5 && isInvincible == false && recentInvincibility == false)
		{
			Debug.Log ("Shield inserted");
			recentInvincibility = true;
			Instantiate(Shield,shieldPosition,Quaternion.Euler(-90,0,0));
			yield return new WaitForSeconds(7);
			recentInvincibility = false;
		}
	}
	
	/// <summary>
	/// Same choice as SpawnPipe but 17 units ahead, with no shield.
	/// </summary>
	public virtual void SpawnFirstPipe()
	{
		int randomY = Random.Range(-4, -1);
		
		float spawnDistance = 15f;
		
		Vector3 newPosition;
		Vector3 pos = Player.transform.position;
		newPosition = new Vector3(spawnDistance+pos.x+2, randomY, 0);
		
		if (PlayerPrefs.GetString("Character", "Pete") == "Pete")
		{
			Instantiate(Bass,newPosition,Quaternion.identity);
		}
		if (PlayerPrefs.GetString("Character", "Pete") == "Patrick")
		{
			Instantiate(Mic,newPosition,Quaternion.identity);
		}
		if (PlayerPrefs.GetString("Character", "Pete") == "Andy")
		{
			Instantiate(Cymbal,newPosition,Quaternion.identity);
		}
		if (PlayerPrefs.GetString("Character", "Pete") == "Joe")
		{
			Instantiate(Guitar,newPosition,Quaternion.identity);
		}
	}
	
	
	public virtual void Update () 
	{
		// Escape is checked only in frames without a mouse press.
		if (Input.GetMouseButtonDown(0))
		{
			Flap ();
		}
		else {
			for (int i = 0; i < Input.touchCount; i++)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began) 
				{
					Flap ();
				}
			}
			if (Input.GetKeyDown(KeyCode.Escape))
				Application.LoadLevel ("Menu");
		}
			
	}
	
	/// <summary>
	/// The Rigidbody2D is added only here, so the player does not fall before the game starts. The
	/// first tap, while the body does not exist yet, starts the game.
	/// </summary>
	public virtual void StartGame()
	{
		GameObject.Find("GetReady").SetActive(false);
		GameObject.Find ("Main Camera").SendMessage("StartPanning");
	
		Player.AddComponent(typeof(Rigidbody2D));
	
		hasDied = false;
		// Starts the hazard chain that Passed continues.
		SpawnFirstPipe ();
	}
	
	/// <summary>
	/// A call while already active exits, so shields do not stack or extend the five seconds.
	/// </summary>
	public virtual IEnumerator ActivateInvincible()
	{
		if (isInvincible)
			yield break;
		isInvincible = true;
        SoundManager.SendMessage("PlayShield");
		shieldEffect.SetActive(true);
		yield return new WaitForSeconds(5);
		shieldEffect.SetActive(false);
		isInvincible = false;
	}
	
	/// <summary>
	/// Runs once per cleared hazard; the next hazard appears half a second later.
	/// </summary>
	public virtual IEnumerator Passed()
	{
		score++;
		ScoreText.text = score.ToString();
		SoundManager.SendMessage("PlayCheckpoint");
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(SpawnPipe());
	}
	
	// Listen to all the events of the InterstitialAd
	public virtual void OnEnable()
	{
		AdMobAndroidManager.interstitialReceivedAdEvent+= interstitialReceivedAdEvent;
	}
	
	
	public virtual void OnDisable()
	{
		AdMobAndroidManager.interstitialReceivedAdEvent-= interstitialReceivedAdEvent;
	}
	
	
	/// <summary>
	/// Shows an interstitial as soon as one requested by Died has loaded.
	/// </summary>
	public virtual void interstitialReceivedAdEvent()
	{
		Debug.Log( "interstitialReceivedAdEvent" );
		AdMobAndroid.displayInterstital();
	}
	
	public virtual IEnumerator Died()
	{	
		// Deaths are counted across sessions; the tenth requests an interstitial and resets the
		// count.
		if(PlayerPrefs.GetInt("RemovedAds", 0) == 0)
		{
			PlayerPrefs.SetInt("deathsSinceInterstitial", PlayerPrefs.GetInt("deathsSinceInterstitial", 0)+1);
			
			if (PlayerPrefs.GetInt("deathsSinceInterstitial", 0) >= 10)
			{
				AdMobAndroid.requestInterstital("YOUR_INTERSTITIAL_AD_UNIT_ID");
				PlayerPrefs.SetInt("deathsSinceInterstitial", 0);
			}
		}
		
		// Set first so that Flap ignores taps during the death sequence.
		hasDied = true;
		
		
		// Tiers add up: each threshold reached resends all lower achievement numbers. A score of
		// 60 passes 5, 25 and 50, so 13 is sent three times, 14 twice and 15 once.
		if (score >= 5)
		{
			Achievements.SendMessage ("CountAchievement", 13);
		}
		if (score >= 25)
		{
			Achievements.SendMessage ("CountAchievement", 13);
			Achievements.SendMessage ("CountAchievement", 14);
		}
		if (score >= 50)
		{
			Achievements.SendMessage ("CountAchievement", 13);
			Achievements.SendMessage ("CountAchievement", 14);
			Achievements.SendMessage ("CountAchievement", 15);
		}
		if (score >= 75)
		{
			Achievements.SendMessage ("CountAchievement", 13);
			Achievements.SendMessage ("CountAchievement", 14);
			Achievements.SendMessage ("CountAchievement", 15);
			Achievements.SendMessage ("CountAchievement", 16);
		}
		if (score >= 100)
		{
			Achievements.SendMessage ("CountAchievement", 13);
			Achievements.SendMessage ("CountAchievement", 14);
			Achievements.SendMessage ("CountAchievement", 15);
			Achievements.SendMessage ("CountAchievement", 16);
			Achievements.SendMessage ("CountAchievement", 17);
		}
		if (score >= 250)
		{
			Achievements.SendMessage ("CountAchievement", 13);
			Achievements.SendMessage ("CountAchievement", 14);
			Achievements.SendMessage ("CountAchievement", 15);
			Achievements.SendMessage ("CountAchievement", 16);
			Achievements.SendMessage ("CountAchievement", 17);
			Achievements.SendMessage ("CountAchievement", 18);
		}
		if (score >= 500)
		{
			Achievements.SendMessage ("CountAchievement", 13);
			Achievements.SendMessage ("CountAchievement", 14);
			Achievements.SendMessage ("CountAchievement", 15);
			Achievements.SendMessage ("CountAchievement", 16);
			Achievements.SendMessage ("CountAchievement", 17);
			Achievements.SendMessage ("CountAchievement", 18);
			Achievements.SendMessage ("CountAchievement", 19);
		}
		
		SoundManager.SendMessage("PlayDie");
		// Saved before HighInt is filled, so a new record shows at once.
		if (score > PlayerPrefs.GetInt("highscore", 0))
			PlayerPrefs.SetInt("highscore", score);
		
		UILabel highscoreText = GameObject.Find("HighInt").GetComponent("UILabel") as UILabel;
		highscoreText.text = PlayerPrefs.GetInt("highscore", 0).ToString();
		
		UILabel scoreTextInt = GameObject.Find("ScoreInt").GetComponent("UILabel") as UILabel;
		scoreTextInt.text = score.ToString();
		
		// The banner is removed here and created again at the end if ads are on.
		AdMobAndroid.destroyBanner();
		
		PlayGameServices.submitScore("YOUR_LEADERBOARD_ID", score);
		
		if (GameObject.Find("GoogleAnalytics") != null)
			GameObject.Find("GoogleAnalytics").SendMessage("LogScreen", "Died - Score: "+score.ToString());

		((Animator)GameObject.Find("FlashWhite").GetComponent(typeof(Animator))).Play("Died");
		GameObject.Find ("Main Camera").SendMessage("Shake");
		GameObject.Find ("Main Camera").SendMessage ("StopPanning");
		GameObject.Find ("Background").SendMessage ("PauseScroll");
		// After the flash and shake, GameOver slides to the origin over half a second.
		yield return new WaitForSeconds(0.5f);
		TweenPosition.Begin (GameObject.Find ("GameOver"), 0.5f, new Vector3(0,0,0));

		Destroy (GameObject.Find("ScoreText"));

		if (PlayerPrefs.GetInt("RemovedAds", 0) == 0)
		{
			AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
			AdMobAndroid.createBanner("YOUR_BANNER_AD_UNIT_ID", AdMobAndroidAd.phone320x50, AdMobAdPlacement.TopCenter);
		}
		
	}
	
	public string stormType;
	
	public virtual void changeStormType(string stype)
    {
        stormType = stype;
    }
	
	/// <summary>
	/// Stores the score in Continued and reloads this scene, whose Start restores it and starts the
	/// round.
	/// </summary>
	public virtual void Rebirth()
	{
		PlayerPrefs.SetInt("Continued", score);
		Application.LoadLevel (Application.loadedLevel);
		PlayerPrefs.SetString("LastCharacter", PlayerPrefs.GetString("Character", "Pete"));
	}
	
	private float lastPush;
	
	/// <summary>
	/// Before the round, a tap with no body yet starts it; after death the body exists, so taps do
	/// nothing. Otherwise vertical velocity is replaced, not added to: 4 in rain storms, 5 in snow,
	/// 6 in any other case.
	/// </summary>
	public virtual void Flap () {
		if (hasDied == true)
		{
			if (!Player.GetComponent(typeof(Rigidbody2D)))
				StartGame();
			return;
		}
		if (Player.GetComponent(typeof(Rigidbody2D)))
		{
			Rigidbody2D b2d = (Rigidbody2D)Player.GetComponent(typeof(Rigidbody2D));
			
			if (gameMode == "storm")
			{
				if (stormType == "rain")
				{
					Vector2 vec2 = b2d.velocity;
					vec2.y = 4;
					b2d.velocity = vec2;
				}
				else if (stormType == "snow")
				{
					Vector2 vec2 = b2d.velocity;
					vec2.y = 5;
					b2d.velocity = vec2;
				}
				else
				{
					Vector2 vec2 = b2d.velocity;
					vec2.y = 6;
					b2d.velocity = vec2;
				}
			}
			else
			{
				Vector2 vec2 = b2d.velocity;
				vec2.y = 6;
				b2d.velocity = vec2;
			}

            lastPush = Time.time;
            SoundManager.SendMessage("PlayFlap");
		}
	}
}
