/*
 * Lets the player browse cars by swiping or with arrow buttons, see each car's stats as bars,
 * unlock cars with coins, and move on to the store, home or game scene. The selected index is the
 * shared state here: Update and the arrow buttons change it, and each change is followed by
 * setSelectedCarValues so the cached texture, stats and price match the new car. OnGUI reads the
 * car's "CarBought-" key every frame, and the two modal windows clear or act on the flags that
 * OnGUI checks. Before each scene change the index is written to PlayerPrefs, and Awake reads it
 * back on return.
 */
using UnityEngine;
using GooglePlayGames;

public class GarageManager : MonoBehaviour 
{
    public GUISkin mySkin;
    public Texture2D nav_left;
     
    /// <summary>
    /// Index into Globals.carPrefabs and Globals.carTextures; every change in this class keeps it
    /// between 0 and carPrefabs.Length - 1.
    /// </summary>
    private int selectedCarIndex;
    private Texture2D selectedCarTexture;
    /// <summary>
    /// These four hold bar widths in design units, set by setSelectedCarValues, where 120 fills the
    /// whole gray track drawn in OnGUI.
    /// </summary>
    private int selectedCarTopSpeed;
    private int selectedCarAcceleration;
    private int selectedCarHandling;
    private int selectedCarMissileSpeed;
    private int selectedCarPrice;
     
    public Texture2D nav_right;
    public Texture2D coin;
    public Texture2D car_lock;
    public Texture2D line;

    /// <summary>
    /// Set again on each OnGUI pass from PlayerPrefs, and also decides whether PLAY is enabled.
    /// </summary>
    private bool carBought;
    private bool showAreYouSureWindow = false;
    private bool showYouNeedCoinWindow = false;
    private GUIStyle rightAlign;
    private int coins;
    /// <summary>
    /// Together with eventSent this gives one car change per drag: swiping marks a drag in progress
    /// and fixes its start point, and eventSent blocks further changes until a still touch resets
    /// both.
    /// </summary>
    private bool swiping = false;
    private bool eventSent = false;
    private Vector2 lastPosition;
    private AdManager adManager;
		
    void Awake ()
    {
        // Globals.initPlayerPrefs sets this key to 0 on first run, so a fresh install starts at
        // the first car.
        selectedCarIndex = PlayerPrefs.GetInt("SelectedCarIndex");
        // Must follow loading the index, because OnGUI draws selectedCarTexture on its very first
        // pass.
        setSelectedCarValues();

        rightAlign = new GUIStyle();
        rightAlign.alignment = TextAnchor.MiddleRight;
        // Cached balance, read again only after a purchase in doAreYouSureWindow.
        coins = Soomla.StoreInventory.GetItemBalance("currency_coin");

        // Needs an object named AdManager in the scene; PLAY calls HideBottomBanner on it.
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();

        if(Social.localUser.authenticated)
        {
            reportAchivementProgresses();
        }
    }
		
    void Update ()
    {
        // Only the first touch is read. The next check uses integer division, so on a
        // 1920-pixel-tall screen touches below y = 384 are ignored, and Unity counts touch y up
        // from the bottom edge.
        if (Input.touchCount == 0)
            return;

        //so that these touches will not be mixed with the car touches.
        if(Input.GetTouch(0).position.y < Screen.height / 5)
            return;

        // A frame where the first touch does not move goes to the else branch and resets both
        // flags, so the next movement starts a new drag.
        if(Input.GetTouch(0).deltaPosition.sqrMagnitude != 0)
        {
            if(!swiping)
            {
                swiping = true;
                // The first moving frame only records where the drag began; direction is judged on
                // the next moving frame against this point.
                lastPosition = Input.GetTouch(0).position;
            }
            else if (!eventSent)
            {
                Vector2 diff = Input.GetTouch(0).position - lastPosition;
                // Only the sign of x matters: any rightward offset selects the previous car, and a
                // zero or leftward offset the next.
                if (diff.x > 0) //swipe right
                {
                    if(selectedCarIndex > 0)
                    {
                        selectedCarIndex --;
                        setSelectedCarValues();
                    }
                }
                else //swipe left
                {
                    if(selectedCarIndex < Globals.carPrefabs.Length - 1)
                    {
                        selectedCarIndex ++;
                        setSelectedCarValues();
                    }
                }
                // Set even when already at the first or last car, so a drag never steps more than
                // once.
                eventSent = true;
            }
        }
        else
        {
            swiping = false;
            eventSent = false;
        }
    }

    void OnGUI ()
    {
        // On Android the back key arrives as Escape; this takes the same path as BACK.
        if (Input.GetKeyDown (KeyCode.Escape))
        {
            //to remember state of garage manager when back comes from main menu.
            PlayerPrefs.SetInt("SelectedCarIndex", selectedCarIndex);
            Application.LoadLevel("home");
        }
        GUI.skin = mySkin;
        GUI.Box(new Rect(0, 0,Screen.width, Screen.height), string.Empty);

        if(showAreYouSureWindow)
        {
            // The windows are queued first; GUI.ModalWindow keeps the controls below from taking
            // input while one is open. BUY only ever sets one of the two flags.
            GUI.ModalWindow(0, Globals.getCenteredWindowRect(250, 125), doAreYouSureWindow, string.Empty);
        }
        if(showYouNeedCoinWindow)
        {
            GUI.ModalWindow(1, Globals.getCenteredWindowRect(250, 125), doYouNeedCoinWindow, string.Empty);
        }
				
        if (GUI.Button (Globals.scaleRect(new Rect (10, 10, 120, 30)), "<size="+(2 * Globals.fontSizeRatio)+">BUY COIN</size>"))
        {
            PlayerPrefs.SetInt("SelectedCarIndex", selectedCarIndex);
            // Tells the store scene which scene to return to.
            Globals.fromWhereToStore = "garage";
            Application.LoadLevel("store");
        }

        GUI.Label (Globals.scaleRect(new Rect(160, 10, 90, 20)),"<color=green><size="+(2 * Globals.fontSizeRatio)+">"+coins+"</size></color>", rightAlign);
        GUI.DrawTexture(Globals.scaleRect(new Rect(260, 10, 20, 20)), coin);

        //navigate left
        if(selectedCarIndex > 0 && Globals.GUIButtonTexture2D(new Rect(0, 20, 60, 300), nav_left))
        {
            // At index 0 the && skips GUIButtonTexture2D, so the left arrow is neither drawn nor
            // clickable; the rect is passed unscaled because that helper scales it.
            selectedCarIndex --;
            setSelectedCarValues();
        }

        GUI.DrawTexture(Globals.scaleRect(new Rect(83, 45, 125, 245)), selectedCarTexture);

        // Read every frame, so a purchase made in doAreYouSureWindow shows on the next pass.
        carBought = PlayerPrefs.GetInt("CarBought-" + selectedCarIndex) == 1;

        if(!carBought)
        {
            GUI.DrawTexture(Globals.scaleRect(new Rect(90, 110, 110, 125)), car_lock);
            GUI.Label (Globals.scaleRect(new Rect(110, 162, 50, 30)),"<color=green><size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">"+selectedCarPrice+"</size></color>", rightAlign);
            GUI.DrawTexture(Globals.scaleRect(new Rect(165, 170, 16, 16)), coin);
            if (GUI.Button (Globals.scaleRect(new Rect(120, 190, 50, 30)), "<size="+(2 * Globals.fontSizeRatio)+">BUY</size>"))
            {
                // A balance equal to the price counts as enough and opens the confirm window.
                if(coins < selectedCarPrice)
                {
                    showYouNeedCoinWindow = true;
                }
                else
                {
                    showAreYouSureWindow = true;
                }
            }
        }

        //navigate right
        if(selectedCarIndex < Globals.carPrefabs.Length - 1 && Globals.GUIButtonTexture2D(new Rect(230, 20, 60, 300), nav_right))
        {
            // Same as the left arrow: hidden at the last car because the bounds test fails first.
            selectedCarIndex ++;
            setSelectedCarValues();
        }

        GUI.Label (Globals.scaleRect(new Rect (10, 300, 110, 20)),"<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">TOP SPEED: </size>");
        GUI.Label (Globals.scaleRect(new Rect (10, 320, 110, 20)),"<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">ACCELERATION: </size>");
        GUI.Label (Globals.scaleRect(new Rect (10, 340, 110, 20)),"<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">HANDLING: </size>");
        GUI.Label (Globals.scaleRect(new Rect (10, 360, 110, 20)),"<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">MISSILE: </size>");

        // The gray tracks are 120 units wide, the full scale; the green bars drawn after them sit
        // on top with the cached widths.
        Globals.GUIDrawRect(new Rect(120, 305, 120, 10), Color.gray);
        Globals.GUIDrawRect(new Rect(120, 325, 120, 10), Color.gray);
        Globals.GUIDrawRect(new Rect(120, 345, 120, 10), Color.gray);
        Globals.GUIDrawRect(new Rect(120, 365, 120, 10), Color.gray);
        Globals.GUIDrawRect(new Rect(120, 305, selectedCarTopSpeed, 10), Color.green);
        Globals.GUIDrawRect(new Rect(120, 325, selectedCarAcceleration, 10), Color.green);
        Globals.GUIDrawRect(new Rect(120, 345, selectedCarHandling, 10), Color.green);
        Globals.GUIDrawRect(new Rect(120, 365, selectedCarMissileSpeed, 10), Color.green);


        // Maps a bar width back to a 0 to 100 figure, e.g. width 60 gives 60 * 100 / 120 = 50.
        GUI.Label (Globals.scaleRect(new Rect (255, 300, 20, 20)),"<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">"+ Mathf.RoundToInt((selectedCarTopSpeed * 100) / 120.0f)+"</size>");
        GUI.Label (Globals.scaleRect(new Rect (255, 320, 20, 20)),"<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">"+Mathf.RoundToInt((selectedCarAcceleration * 100) / 120.0f)+"</size>");
        GUI.Label (Globals.scaleRect(new Rect (255, 340, 20, 20)),"<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">"+Mathf.RoundToInt((selectedCarHandling * 100) / 120.0f)+"</size>");
        GUI.Label (Globals.scaleRect(new Rect (255, 360, 20, 20)),"<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">"+Mathf.RoundToInt((selectedCarMissileSpeed * 100) / 120.0f)+"</size>");

        if (GUI.Button (Globals.scaleRect(new Rect (10, 390, 100, 30)), "<size="+(2 * Globals.fontSizeRatio)+">BACK</size>"))
        {
            //to remember state of garage manager when back comes from main menu.
            PlayerPrefs.SetInt("SelectedCarIndex", selectedCarIndex);
            Application.LoadLevel("home");
        }

        // Greys out PLAY for a locked car; resetting GUI.enabled right after keeps the line below
        // and next frame's controls enabled.
        GUI.enabled = carBought;
        if ( GUI.Button (Globals.scaleRect(new Rect (180, 390, 100, 30)), "<size="+(2 * Globals.fontSizeRatio)+">PLAY</size>") )            
        {
            //to remember state of garage manager when back comes from main menu.
            PlayerPrefs.SetInt("SelectedCarIndex", selectedCarIndex);
            // The banner is hidden before the game scene loads.
            adManager.HideBottomBanner();
            Application.LoadLevel("game");
        }
        GUI.enabled = true;

        GUI.DrawTexture(Globals.scaleRect(new Rect(0, 425, Screen.width, 10)), line);
    }
		
    void doAreYouSureWindow ( int windowID )
    {
        GUI.Label (Globals.scaleRect(new Rect (5, 10, 240, 30)), "<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">DOU YOU WANT TO UNLOCK THIS CAR</size>");
        GUI.Label (Globals.scaleRect(new Rect (40, 40, 40, 30)), "<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">FOR</size>");
        GUI.Label (Globals.scaleRect(new Rect (90, 40, 50, 30)), "<color=red><size="+(2 * Globals.fontSizeRatio)+">"+selectedCarPrice+"</size></color>", rightAlign);
        GUI.Label (Globals.scaleRect(new Rect (145, 40, 90, 30)), "<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">COINS?</size>");

        if(GUI.Button(Globals.scaleRect(new Rect (40, 80, 80, 30)), "<size="+(2 * Globals.fontSizeRatio)+">YES</size>"))
        {
            showAreYouSureWindow = false;
            // Coins are taken first, then the car is marked bought, then the balance is read back
            // from the inventory rather than subtracted here.
            Soomla.StoreInventory.TakeItem("currency_coin", selectedCarPrice);
            PlayerPrefs.SetInt("CarBought-" + selectedCarIndex, 1);
            coins = Soomla.StoreInventory.GetItemBalance("currency_coin");
        }
        if(GUI.Button(Globals.scaleRect(new Rect (130, 80, 80, 30)), "<size="+(2 * Globals.fontSizeRatio)+">NO</size>"))
        {
            showAreYouSureWindow = false;
        }
    }

    void doYouNeedCoinWindow(int windowID)
    {
        GUI.Label (Globals.scaleRect(new Rect (5, 10, 100, 30)), "<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">YOU STILL NEED</size>");
        // Shortfall shown to the player: price 500 with 320 coins gives 180. This window only
        // opens when coins is below the price, so the figure is positive.
        GUI.Label (Globals.scaleRect(new Rect (110, 10, 50, 30)), "<color=red><size="+(2 * Globals.fontSizeRatio)+">"+(selectedCarPrice - coins)+"</size></color>", rightAlign);
        GUI.Label (Globals.scaleRect(new Rect (165, 10, 80, 30)),"<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">MORE COINS.</size>");
        GUI.Label (Globals.scaleRect(new Rect (5, 40, 240, 30)), "<size="+Mathf.RoundToInt((3.0f/2) * Globals.fontSizeRatio)+">DOU YOU WANT TO BUY MORE COINS?</size>");
        if(GUI.Button (Globals.scaleRect(new Rect (40, 80, 80, 30)), "<size="+(2 * Globals.fontSizeRatio)+">YES</size>"))
        {
            showYouNeedCoinWindow = false;
            PlayerPrefs.SetInt("SelectedCarIndex", selectedCarIndex);
            Globals.fromWhereToStore = "garage";
            Application.LoadLevel("store");
        }
        if(GUI.Button (Globals.scaleRect(new Rect (130, 80, 80, 30)), "<size="+(2 * Globals.fontSizeRatio)+">NO</size>"))
        {
            showYouNeedCoinWindow = false;
        }
    }

    /// <summary>
    /// Each divisor marks the value that fills a whole 120-unit bar: topSpeed 250 gives 250 * 120 /
    /// 500 = 60, acceleration 50 gives 60, handling 150 gives 60 and missileSpeed 500 gives 60.
    /// </summary>
    void setSelectedCarValues()
    {
        //linear functions of speed variables, so that speed indicator values can be estimated.
        selectedCarTexture = Globals.carTextures[selectedCarIndex];
        selectedCarTopSpeed = Mathf.RoundToInt(Globals.carPrefabs[selectedCarIndex].GetComponent<CarMover>().topSpeed * 120f / 500f); 
        selectedCarAcceleration = Mathf.RoundToInt(Globals.carPrefabs[selectedCarIndex].GetComponent<CarMover>().acceleration * 120f / 100f);
        selectedCarHandling = Mathf.RoundToInt(Globals.carPrefabs[selectedCarIndex].GetComponent<CarMover>().handling * 120 / 300f);
        selectedCarMissileSpeed = Mathf.RoundToInt(Globals.carPrefabs[selectedCarIndex].GetComponent<CarMover>().missileSpeed * 120 / 1000f);
        // The price comes straight from the prefab's CarMover, unscaled.
        selectedCarPrice = Globals.carPrefabs[selectedCarIndex].GetComponent<CarMover>().price;
    }

    /// <summary>
    /// Called only from Awake when the user is signed in. For each of keys CarBought-1 to
    /// CarBought-7 set to 1, it reports that car's achievement at 100 percent and ignores the
    /// callback result; this repeats on every garage visit.
    /// </summary>
    void reportAchivementProgresses()
    {
        if(PlayerPrefs.GetInt("CarBought-1") == 1)
        {
            Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_CAR_1", 100.0f, delegate {/*nothing*/});
        }
        if(PlayerPrefs.GetInt("CarBought-2") == 1)
        {
            Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_CAR_2", 100.0f, delegate {/*nothing*/});
        }
        if(PlayerPrefs.GetInt("CarBought-3") == 1)
        {
            Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_CAR_3", 100.0f, delegate {/*nothing*/});
        }
        if(PlayerPrefs.GetInt("CarBought-4") == 1)
        {
            Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_CAR_4", 100.0f, delegate {/*nothing*/});
        }
        if(PlayerPrefs.GetInt("CarBought-5") == 1)
        {
            Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_CAR_5", 100.0f, delegate {/*nothing*/});
        }
        if(PlayerPrefs.GetInt("CarBought-6") == 1)
        {
            Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_CAR_6", 100.0f, delegate {/*nothing*/});
        }
        if(PlayerPrefs.GetInt("CarBought-7") == 1)
        {
            Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_CAR_7", 100.0f, delegate {/*nothing*/});
        }
    }
}
