/*
 * Runs one driving session's HUD and flow: Start spawns the selected car and looks up scene
 * objects, then each OnGUI pass derives speed, elapsed minutes, distance and score from the car,
 * draws the active modal window and reports achievements. Play state is shared through
 * Time.timeScale and the gamePaused flag: pause() freezes time and hides the countdown, and play()
 * starts PlayRoutine, which runs a 3-2-1-go countdown before the car moves again. Game over, paid
 * continue, pause and a one-time help window are each driven by a boolean flag. Coins and gems
 * earned in the run are counted locally, and gem changes and the final coin total go to the Soomla
 * store inventory.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {


	private CarMover carMover;
	private AudioSource backgroundMusic;
	private AudioSource menuMusic;
	private SoundManager soundManager;
	private AdManager adManager;
	private CoinManager coinManager;
	private GemManager gemManager;

	public GUISkin mySkin;
	public GUIText scoreMeter;
	public GUIText coinMeter;
	public GUIText go3;
	public GUIText go2;
	public GUIText go1;
	public GUIText go;
	public RotatableGuiItem speedMeterNeedle;
	public Texture2D pauseTexture;
	
	/// <summary>
	/// Half of carMover.speed, rounded; drives the needle angle.
	/// </summary>
	private int speed;
	/// <summary>
	/// Elapsed scaled time in minutes, rounded to two decimals; see its derivation in OnGUI.
	/// </summary>
	private float time;
	private int score;
	/// <summary>
	/// Track progress derived from the car's y position, which starts at -200 in Start.
	/// </summary>
	private float distance;
	/// <summary>
	/// Coins collected in this run only; credited to the store inventory when the player leaves the
	/// scene.
	/// </summary>
	private int coin;
	/// <summary>
	/// Gems picked up this run, used for the gem achievements; distinct from gems, which holds the
	/// store balance.
	/// </summary>
	private int gem;
	private float startTime;
	private bool showMessageWindow;
	public bool showGameOverWindow;
	private bool showPauseMenuWindow;
	private bool showBrakeHelpWindow;
	private bool gameStarted;
	/// <summary>
	/// Price of the next continue; it doubles after each one, so the costs run 1, 2, 4, 8 within a
	/// scene.
	/// </summary>
	private int numberOfGemsNeededToContinue;
	/// <summary>
	/// Cached store gem balance, refreshed in Start and when CONTINUE is pressed on the game over
	/// window.
	/// </summary>
	private int gems;
	/// <summary>
	/// One "already reported" flag per achievement: indexes 0-9 time, 10-19 coin, 20-29 distance,
	/// 30-39 gem. The array is recreated in Start, so each achievement is reported at most once per
	/// scene load.
	/// </summary>
	private bool[] achivementsChecked;
	private bool authenticated;
	/// <summary>
	/// Keeps the game over window from requesting the interstitial again on every GUI pass.
	/// </summary>
	private bool interstitialOnDisplay;
	/// <summary>
	/// Guard that makes repeated pause() calls from OnGUI do nothing after the first.
	/// </summary>
	private bool gamePaused;

	// Use this for initialization
	void Start () {
		adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
		coinManager = GameObject.Find("CoinManager").GetComponent<CoinManager>();
		gemManager = GameObject.Find("GemManager").GetComponent<GemManager>();
		// The car starts at y = -200; the distance formula in OnGUI adds 200 so the run begins at
		// distance 0.
		GameObject myCar = (GameObject)Instantiate(Globals.carPrefabs[PlayerPrefs.GetInt("SelectedCarIndex")], new Vector3(-5.0f, -200.0f, -6.0f), Quaternion.LookRotation(new Vector3(0.0f, -1.0f, 0.0f), new Vector3(0.0f, 0.0f, -1.0f)));
		myCar.name = "MyCar";
		// timeScale survives scene loads, and the pause menu can reload this scene while it is 0,
		// so it is reset here.
		Time.timeScale = 1;
		coin = 0;
		gem = 0;
		numberOfGemsNeededToContinue = 1;
		menuMusic = GameObject.Find ("Menu Music").GetComponent<AudioSource>();
		menuMusic.Stop();
		backgroundMusic = GameObject.Find ("Background Music").GetComponent<AudioSource>();
		backgroundMusic.volume = PlayerPrefs.GetFloat("MusicVolume");
		soundManager = GameObject.Find ("SoundManager").GetComponent<SoundManager>();
		carMover = myCar.GetComponent<CarMover>();
		setFontSizes();
		startTime = Time.time;
		// Reads the persistent gem balance once so the message window can show it.
		gems = Soomla.StoreInventory.GetItemBalance("currency_gem");
		achivementsChecked = new bool[40];
		authenticated = Social.localUser.authenticated;
		interstitialOnDisplay = false;
	}

	void OnGUI() {
		GUI.skin = mySkin;
		// The game over window takes priority over the message window, and neither is drawn while
		// both flags are set.
		if(!showGameOverWindow || !showMessageWindow) {
			if(showGameOverWindow == true) {
				// pause() is called on every GUI pass while the window shows, but gamePaused makes
				// it act only once.
				pause();
				GUI.ModalWindow(10, Globals.getCenteredWindowRect(200,200), doGameOverWindow, string.Empty);
			}
			else if(showMessageWindow == true) {
				GUI.ModalWindow(11, Globals.getCenteredWindowRect(200,200), doMessageWindow, string.Empty);
			}
		}
		if(Globals.GUIButtonTexture2D(new Rect(245f, 13f, 30f, 30f), pauseTexture)) {
			showPauseMenuWindow = true;
		}
		if(showPauseMenuWindow) {
			pause();
			GUI.ModalWindow(13, Globals.getCenteredWindowRect(200, 200), doPauseMenuWindow, string.Empty);
		}
		if(showBrakeHelpWindow) {
			pause();
			GUI.ModalWindow(14, Globals.getCenteredWindowRect(200, 150), doBrakeHelpWindow, string.Empty);
		}
		// Escape opens the pause menu only when no other window is open and the countdown is not
		// running.
		if(Input.GetKeyDown(KeyCode.Escape) && allWindowsClosedExceptPause() && !onReadyState()) {
			showPauseMenuWindow = true;
		}
		
		speed = Mathf.RoundToInt(carMover.speed / 2);
		// Seconds become minutes with two decimals: 30 s gives 30 * 100 / 60 = 50, rounded 50,
		// then 0.5. Time.time stops while timeScale is 0, so pauses do not count.
		time  = Mathf.Round((Time.time - startTime) * 100 / 60) / 100;
		// For example, y = 3400 gives (3400 + 200) / 36 = 100, rounded 100, then distance 1.00.
		distance = Mathf.Round((carMover.transform.position.y + 200) / 36) / 100;
		// For example, distance 1.00 and 5 coins give 1.00 * 10 + 5 * 2 = 20.
		score = Mathf.RoundToInt(distance * 10 + coin * 2);
		// A ratio of 0 puts the needle at -150 degrees and a ratio of 1 at 100 degrees.
		speedMeterNeedle.angle = (-150f + ((speed * 2) / (carMover.topSpeed - Globals.minSpeed)) * 250);
		scoreMeter.text = string.Empty + score;
		// Shows the brake help once, while time is 0.10-0.12 minutes (about 6 to 7 seconds of
		// play), until BrakeHelpShown is saved as 1.
		if(time > 0.1f && time < 0.12f && PlayerPrefs.GetInt("BrakeHelpShown") == 0) {
			showBrakeHelpWindow = true;
		}

		// time first reads 0.01 about 0.3 s after start and reaches 0.02 at about 0.9 s, so this
		// fires once in that window; gameStarted blocks later passes.
		if(time > 0 && time < 0.02f && !gameStarted) {
			gameStarted = true;
			pause(); // TO SHOW "READY" AFTER FIRST LOADING
			play();
		}

		if(authenticated) {
			reportAchivementProgresses();
		}
	}


	/// <summary>
	/// Draws the game over window and saves a new best score. The buttons pick between a paid
	/// continue, a scene reload and the home scene.
	/// </summary>
	void doGameOverWindow(int windowID) {

		// Requests the interstitial only when the ad manager's counter equals 1, then resets the
		// counter to 0.
		if(interstitialOnDisplay == false && adManager.gameOverCount == 1) {
			adManager.showInterstitial();
			interstitialOnDisplay = true;
			adManager.gameOverCount = 0;
		}

		if(score > PlayerPrefs.GetInt("BestScore")) {
			PlayerPrefs.SetInt("BestScore", score);
		}
		GUI.Label(Globals.scaleRect(new Rect(10f, 10f, 200f, 30f)), "<size=" + (2 * Globals.fontSizeRatio) + ">SCORE: " + score + "</size>");
		GUI.Label(Globals.scaleRect(new Rect(10f, 40f, 250f, 30f)), "<size=" + (2 * Globals.fontSizeRatio) + ">BEST SCORE: " + PlayerPrefs.GetInt("BestScore") + "</size>");

		if(GUI.Button(Globals.scaleRect(new Rect(25f, 80f, 150f, 30f)), "<size=" + (2 * Globals.fontSizeRatio) + ">CONTINUE</size>")) {
			// Refreshes the balance so the message window shows the current store value.
			gems = Soomla.StoreInventory.GetItemBalance("currency_gem");
			showGameOverWindow = false;
			showMessageWindow = true;
		}
		if(GUI.Button(Globals.scaleRect(new Rect(25f, 120f, 150f, 30f)), "<size=" + (2 * Globals.fontSizeRatio) + ">RESTART</size>")) {
			showGameOverWindow = false;
			// Credits the run's coins before the scene reload discards this object.
			addGameCoinToPlayerCoin();
			Application.LoadLevel("game");
			interstitialOnDisplay = false;
		}
		if(GUI.Button(Globals.scaleRect(new Rect(25f, 160f, 150f, 30f)), "<size=" + (2 * Globals.fontSizeRatio) + ">MAIN MENU</size>")) {
			showGameOverWindow = false;
			addGameCoinToPlayerCoin();
			menuMusic.Play();
			adManager.ShowBottomBanner();
			Application.LoadLevel("home");
			interstitialOnDisplay = false;
		}
	}
	
	/// <summary>
	/// Offers a continue for numberOfGemsNeededToContinue gems. With too few gems the button does
	/// nothing, and CANCEL goes back to the game over window.
	/// </summary>
	void doMessageWindow(int windowID) {
		GUI.Label(Globals.scaleRect(new Rect(10f, 30f, 180f, 60f)), "<size=" + (2 * Globals.fontSizeRatio) + ">YOU HAVE " + gems + " GEMS!</size>");
		if(GUI.Button(Globals.scaleRect(new Rect(10f, 100f, 180f, 30f)), "<size=" + (2 * Globals.fontSizeRatio) + ">CONTINUE(" + numberOfGemsNeededToContinue + " GEMS)</size>")) {
			if(gems >= numberOfGemsNeededToContinue) {
				// Only the store balance is reduced here; the gems field is re-read when CONTINUE
				// is pressed on the game over window.
				decrementGem(numberOfGemsNeededToContinue);
				numberOfGemsNeededToContinue *= 2;
				// Resumes through the countdown, so the car stays held for 2 seconds before it
				// moves again.
				play();
				showMessageWindow = false;
				showGameOverWindow = false;
			}
		}
		if(GUI.Button(Globals.scaleRect(new Rect(25f, 140f, 150f, 30f)), "<size=" + (2 * Globals.fontSizeRatio) + ">CANCEL</size>")) {
			showMessageWindow = false;
			showGameOverWindow = true;
		}
	}
	
	/// <summary>
	/// The pause menu's RESTART and MAIN MENU paths clear every local window flag and credit coins
	/// before loading a scene.
	/// </summary>
	void doPauseMenuWindow(int windowID) {
		if(GUI.Button(Globals.scaleRect(new Rect(25f, 60f, 150f, 30f)), "<size=" + (2 * Globals.fontSizeRatio) + ">RESUME</size>")) {
			showPauseMenuWindow = false;
			play();
		}
		if(GUI.Button(Globals.scaleRect(new Rect(25f, 100f, 150f, 30f)), "<size=" + (2 * Globals.fontSizeRatio) + ">RESTART</size>")) {
			showGameOverWindow = false;
			showMessageWindow = false;
			showPauseMenuWindow = false;
			addGameCoinToPlayerCoin();
			Application.LoadLevel("game");
		}
		if(GUI.Button(Globals.scaleRect(new Rect(25f, 140f, 150f, 30f)), "<size=" + (2 * Globals.fontSizeRatio) + ">MAIN MENU</size>")) {
			showGameOverWindow = false;
			showMessageWindow = false;
			showPauseMenuWindow = false;
			addGameCoinToPlayerCoin();
			// Menu Music was stopped in Start, so it is restarted before going home.
			menuMusic.Play();
			adManager.ShowBottomBanner();
			Application.LoadLevel("home");
		}
	}
	
	void doBrakeHelpWindow(int windowID) {
		GUI.Label(Globals.scaleRect(new Rect(10f, 10f, 180f, 90f)), "<size=" + (2 * Globals.fontSizeRatio) + ">TAP THE SCREEN FOR FIRE (ATES IÇIN EKRANA BASIN)</size>");
		if(GUI.Button(Globals.scaleRect(new Rect(50f, 110f, 100f, 30f)), "<size=" + (2 * Globals.fontSizeRatio) + ">OK</size>")) {
			// Saving this flag stops the check in OnGUI from reopening the window in later
			// sessions.
			PlayerPrefs.SetInt("BrakeHelpShown", 1);
			showBrakeHelpWindow = false;
			play();
		}
	}

	/// <summary>
	/// In each group the else-if chain looks only at the highest threshold reached. If coin jumps
	/// from 150 to 350 between passes, only COIN_300 (index 17) is reported and COIN_200 is not.
	/// Time thresholds are in minutes because of how time is derived.
	/// </summary>
	void reportAchivementProgresses() {
		if(time >=10) {
			if(!achivementsChecked[0]) {
				achivementsChecked[0] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_TIME_10", 100.0f, (bool success) => { });
			}
		}
		else if(time >= 9) {
			if(!achivementsChecked[1]) {
				achivementsChecked[1] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_TIME_9", 100.0f, (bool success) => { });
			}
		}
		else if(time >= 8) {
			if(!achivementsChecked[2]) {
				achivementsChecked[2] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_TIME_8", 100.0f, (bool success) => { });
			}
		}
		else if(time >= 7) {
			if(!achivementsChecked[3]) {
				achivementsChecked[3] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_TIME_7", 100.0f, (bool success) => { });
			}
		}
		else if(time >= 6) {
			if(!achivementsChecked[4]) {
				achivementsChecked[4] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_TIME_6", 100.0f, (bool success) => { });
			}
		}
		else if(time >= 5) {
			if(!achivementsChecked[5]) {
				achivementsChecked[5] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_TIME_5", 100.0f, (bool success) => { });
			}
		}
		else if(time >= 4) {
			if(!achivementsChecked[6]) {
				achivementsChecked[6] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_TIME_4", 100.0f, (bool success) => { });
			}
		}
		else if(time >= 3) {
			if(!achivementsChecked[7]) {
				achivementsChecked[7] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_TIME_3", 100.0f, (bool success) => { });
			}
		}
		else if(time >= 2) {
			if(!achivementsChecked[8]) {
				achivementsChecked[8] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_TIME_2", 100.0f, (bool success) => { });
			}
		}
		else if(time >= 1) {
			if(!achivementsChecked[9]) {
				achivementsChecked[9] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_TIME_1", 100.0f, (bool success) => { });
			}
		}

		if(coin >= 1000) {
			if(!achivementsChecked[10]) {
				achivementsChecked[10] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_COIN_1000", 100.0f, (bool success) => { });
			}
		}
		else if(coin >= 900) {
			if(!achivementsChecked[11]) {
				achivementsChecked[11] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_COIN_900", 100.0f, (bool success) => { });
			}
		}
		else if(coin >= 800) {
			if(!achivementsChecked[12]) {
				achivementsChecked[12] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_COIN_800", 100.0f, (bool success) => { });
			}
		}
		else if(coin >= 700) {
			if(!achivementsChecked[13]) {
				achivementsChecked[13] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_COIN_700", 100.0f, (bool success) => { });
			}
		}
		else if(coin >= 600) {
			if(!achivementsChecked[14]) {
				achivementsChecked[14] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_COIN_600", 100.0f, (bool success) => { });
			}
		}
		else if(coin >= 500) {
			if(!achivementsChecked[15]) {
				achivementsChecked[15] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_COIN_500", 100.0f, (bool success) => { });
			}
		}
		else if(coin >= 400) {
			if(!achivementsChecked[16]) {
				achivementsChecked[16] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_COIN_400", 100.0f, (bool success) => { });
			}
		}
		else if(coin >= 300) {
			if(!achivementsChecked[17]) {
				achivementsChecked[17] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_COIN_300", 100.0f, (bool success) => { });
			}
		}
		else if(coin >= 200) {
			if(!achivementsChecked[18]) {
				achivementsChecked[18] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_COIN_200", 100.0f, (bool success) => { });
			}
		}
		else if(coin >= 100) {
			if(!achivementsChecked[19]) {
				achivementsChecked[19] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_COIN_100", 100.0f, (bool success) => { });
			}
		}

		if(distance >= 100) {
			if(!achivementsChecked[20]) {
				achivementsChecked[20] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_DISTANCE_100", 100.0f, (bool success) => { });
			}
		}
		else if(distance >= 90) {
			if(!achivementsChecked[21]) {
				achivementsChecked[21] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_DISTANCE_90", 100.0f, (bool success) => { });
			}
		}
		else if(distance >= 80) {
			if(!achivementsChecked[22]) {
				achivementsChecked[22] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_DISTANCE_80", 100.0f, (bool success) => { });
			}
		}
		else if(distance >= 70) {
			if(!achivementsChecked[23]) {
				achivementsChecked[23] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_DISTANCE_70", 100.0f, (bool success) => { });
			}
		}
		else if(distance >= 60) {
			if(!achivementsChecked[24]) {
				achivementsChecked[24] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_DISTANCE_60", 100.0f, (bool success) => { });
			}
		}
		else if(distance >= 50) {
			if(!achivementsChecked[25]) {
				achivementsChecked[25] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_DISTANCE_50", 100.0f, (bool success) => { });
			}
		}
		else if(distance >= 40) {
			if(!achivementsChecked[26]) {
				achivementsChecked[26] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_DISTANCE_40", 100.0f, (bool success) => { });
			}
		}
		else if(distance >= 30) {
			if(!achivementsChecked[27]) {
				achivementsChecked[27] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_DISTANCE_30", 100.0f, (bool success) => { });
			}
		}
		else if(distance >= 20) {
			if(!achivementsChecked[28]) {
				achivementsChecked[28] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_DISTANCE_20", 100.0f, (bool success) => { });
			}
		}
		else if(distance >= 10) {
			if(!achivementsChecked[29]) {
				achivementsChecked[29] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_DISTANCE_10", 100.0f, (bool success) => { });
			}
		}

		if(gem >= 10) {
			if(!achivementsChecked[30]) {
				achivementsChecked[30] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_GEM_10", 100.0f, (bool success) => { });
			}
		}
		else if(gem >= 9) {
			if(!achivementsChecked[31]) {
				achivementsChecked[31] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_GEM_9", 100.0f, (bool success) => { });
			}
		}
		else if(gem >= 8) {
			if(!achivementsChecked[32]) {
				achivementsChecked[32] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_GEM_8", 100.0f, (bool success) => { });
			}
		}
		else if(gem >= 7) {
			if(!achivementsChecked[33]) {
				achivementsChecked[33] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_GEM_7", 100.0f, (bool success) => { });
			}
		}
		else if(gem >= 6) {
			if(!achivementsChecked[34]) {
				achivementsChecked[34] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_GEM_6", 100.0f, (bool success) => { });
			}
		}
		else if(gem >= 5) {
			if(!achivementsChecked[35]) {
				achivementsChecked[35] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_GEM_5", 100.0f, (bool success) => { });
			}
		}
		else if(gem >= 4) {
			if(!achivementsChecked[36]) {
				achivementsChecked[36] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_GEM_4", 100.0f, (bool success) => { });
			}
		}
		else if(gem >= 3) {
			if(!achivementsChecked[37]) {
				achivementsChecked[37] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_GEM_3", 100.0f, (bool success) => { });
			}
		}
		else if(gem >= 2) {
			if(!achivementsChecked[38]) {
				achivementsChecked[38] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_GEM_2", 100.0f, (bool success) => { });
			}
		}
		else if(gem >= 1) {
			if(!achivementsChecked[39]) {
				achivementsChecked[39] = true;
				Social.ReportProgress("ACHIEVEMENT_ID_GEM_1", 100.0f, (bool success) => { });
			}
		}
	}

	/// <summary>
	/// Meters use twice the shared font ratio and the countdown texts use eight times it.
	/// </summary>
	void setFontSizes() {
		scoreMeter.fontSize = Globals.fontSizeRatio * 2;
		coinMeter.fontSize = Globals.fontSizeRatio * 2;
		go3.fontSize = Globals.fontSizeRatio * 8;
		go2.fontSize = Globals.fontSizeRatio * 8;
		go1.fontSize = Globals.fontSizeRatio * 8;
		go.fontSize = Globals.fontSizeRatio * 8;
	}

	/// <summary>
	/// Updates both the run counter used for achievements and the persistent store balance.
	/// </summary>
	public void incrementGem() {
		gem++;
		Soomla.StoreInventory.GiveItem("currency_gem", 1);
	}

	public void decrementGem(int amount) {
		Soomla.StoreInventory.TakeItem("currency_gem", amount);
	}

	/// <summary>
	/// Keeps the on-screen coin meter in step with the run total.
	/// </summary>
	public void incrementCoin(int amount) {
		coin += amount;
		coinMeter.text = string.Empty + coin;
	}

	public void addGameCoinToPlayerCoin() {
		// Gives the run total to the store; every scene exit path from the menus calls this.
		Soomla.StoreInventory.GiveItem("currency_coin", coin);
	}

	public float getDistance() {
		return distance;
	}

	/// <summary>
	/// Also checks the help-window flags owned by CoinManager and GemManager, so it reads true only
	/// when no window in the scene is open.
	/// </summary>
	public bool allWindowsClosed() {
		return !showGameOverWindow && !showMessageWindow && !showBrakeHelpWindow && !coinManager.showCoinx2HelpWindow && !coinManager.showCoinx4HelpWindow && !gemManager.showGemHelpWindow && !showPauseMenuWindow;
	}

	public bool allWindowsClosedExceptPause() {
		return !showGameOverWindow && !showMessageWindow && !showBrakeHelpWindow && !coinManager.showCoinx2HelpWindow && !coinManager.showCoinx4HelpWindow && !gemManager.showGemHelpWindow;
	}

	/// <summary>
	/// True while any countdown text is shown, that is, while PlayRoutine is running.
	/// </summary>
	public bool onReadyState() {
		return (go3.enabled || go2.enabled || go1.enabled || go.enabled);
	}

	public void pause() {
		if(!gamePaused) {
			// A timeScale of 0 also freezes WaitForSeconds, so a running countdown halts. Hiding
			// the texts makes onReadyState false while paused.
			Time.timeScale = 0f;
			backgroundMusic.Pause();
			soundManager.stopCarEngineAudio();
			go3.enabled = false;
			go2.enabled = false;
			go1.enabled = false;
			go.enabled = false;
			gamePaused = true;
		}
	}

	/// <summary>
	/// Clearing gamePaused first lets the next pause() take effect even while the countdown runs.
	/// A countdown still in progress is stopped, so only the new one runs and releases the car.
	/// </summary>
	public void play() {
		gamePaused = false;
		StopCoroutine("PlayRoutine");
		StartCoroutine("PlayRoutine");
	}

	/// <summary>
	/// Restores time and music, holds the car, and shows the go3, go2, go1 and go texts in turn for
	/// 0.5 s each of scaled time. After 2 s it releases the car and starts the engine sound.
	/// </summary>
	IEnumerator PlayRoutine() {
		Time.timeScale = 1;
		backgroundMusic.Play();
		carMover.pause();
		go3.enabled = true;
		yield return new WaitForSeconds(0.5f);
		go3.enabled = false;
		go2.enabled = true;
		yield return new WaitForSeconds(0.5f);
		go2.enabled = false;
		go1.enabled = true;
		yield return new WaitForSeconds(0.5f);
		go1.enabled = false;
		go.enabled = true;
		yield return new WaitForSeconds(0.5f);
		go.enabled = false;
		carMover.play();
		soundManager.playCarEngineAudio();
	}
}
