/*
 * Holds game-wide constants and state as statics, filled once by the Awake of the first Globals
 * instance, which survives scene loads while later copies destroy themselves. Awake derives scale
 * factors from a 291 by 485 design layout, writes default PlayerPrefs, starts Google Play Games,
 * signs in again for users who signed in before, and loads eight car prefabs and textures from
 * Resources. The static helpers turn design-unit rects into screen pixels and are used by the GUI
 * code of the other screens.
 */
using UnityEngine;

public class Globals : MonoBehaviour 
{
    public static int distanceBetweenCameraAndMyCar = 200;
    public static int roadWidth = 140;
    public static float minSpeed = 50;
    public static float initialSpeed = 100;
    public static float trafficAcceleration = 20; 
    public static float smooth = 0.01f;
    /// <summary>
    /// X positions of the four lanes; GemManager picks one with an index from 0 to 3.
    /// </summary>
    public static float[] roadways = {-105, -35, 35, 105};
    /// <summary>
    /// Set from Screen in the first Globals' Awake, since Unity allows no Screen query while a
    /// component is constructed. Sizes fixed at that moment are not updated if the screen size
    /// changes later.
    /// </summary>
    public static int fontSizeRatio;
    public static float widthRatio;
    public static float heightRatio;
        
    private static Globals instance;
    private static Texture2D _staticRectTexture;
    private static GUIStyle _staticRectStyle;
    public static GameObject[] carPrefabs;
    public static Texture2D[] carTextures;
    public static GameObject missilePrefab;
    /// <summary>
    /// Scene name the store returns to: "home" by default, "garage" when the store is opened from
    /// the garage.
    /// </summary>
    public static string fromWhereToStore;
		
    void Awake()
    {
        // Only the first instance sets up the statics; any later one, e.g. from reloading the
        // scene that holds it, is destroyed.
        if(instance == null)
        {
            instance = this;
            // Integer division: min(1080, 1920) / 45 = 24, so labels sized 2 * fontSizeRatio get
            // size 48.
            fontSizeRatio = Mathf.RoundToInt(Mathf.Min(Screen.height, Screen.width) / 45);
            // A 1080-pixel-wide screen gives 1080 / 291, about 3.71, per design unit.
            widthRatio = Screen.width / 291f;
            heightRatio = Screen.height / 485f;
            GameObject.DontDestroyOnLoad(this);
            Application.targetFrameRate = 60;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // Defaults are written before any scene reads these keys.
            initPlayerPrefs();

            //activating google play games singleton.
            GooglePlayGames.PlayGamesPlatform.Activate();
            // Signs in silently only for users who signed in before, and ignores the result.
            if(PlayerPrefs.GetInt("SignedInEver") == 1 && !Social.localUser.authenticated)
            {
                Social.localUser.Authenticate ((bool success) => {/*nothing*/});
            }

            // Slot i holds the resource numbered i + 1, e.g. slot 0 loads "carPrefabs/car1".
            carPrefabs = new GameObject[8];
            for (int i = 0; i < 8; i ++)
            {
                carPrefabs[i] = Resources.Load("carPrefabs/car" + (i + 1)) as GameObject;
            }
            carTextures =  new Texture2D[8];
            for (int i = 0; i < 8; i ++)
            {
                carTextures[i] = Resources.Load("carTextures/car-" + (i + 1)) as Texture2D;
            }

            missilePrefab = Resources.Load("missilePrefab") as GameObject;

            fromWhereToStore = "home";
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void initPlayerPrefs()
    {
        if(!PlayerPrefs.HasKey("BestScore"))
        {
            PlayerPrefs.SetInt("BestScore", 0);
        }
        if(!PlayerPrefs.HasKey("ControlID"))
        {
            PlayerPrefs.SetInt("ControlID", 0);
        }
        if(!PlayerPrefs.HasKey("SelectedCarIndex"))
        {
            PlayerPrefs.SetInt("SelectedCarIndex", 0);
        }
        // Creates "CarBought-0" to "CarBought-17" only where missing, so purchases are kept; car 0
        // starts unlocked.
        for(int i = 0; i < 18; i ++)
        {
            if(!PlayerPrefs.HasKey("CarBought-" + i))
            {
                if(i == 0)
                {
                    PlayerPrefs.SetInt("CarBought-" + i, 1);
                }
                else 
                {
                    PlayerPrefs.SetInt("CarBought-" + i, 0);
                }   
            }
        }
        if(!PlayerPrefs.HasKey("SoundVolume"))
        {
            PlayerPrefs.SetFloat("SoundVolume", 0.5f);
        }
        if(!PlayerPrefs.HasKey("MusicVolume"))
        {
            PlayerPrefs.SetFloat("MusicVolume", 0.5f);
        }

        if(!PlayerPrefs.HasKey("SignInSuggested"))
        {
            PlayerPrefs.SetInt("SignInSuggested", 0);
        }

        if(!PlayerPrefs.HasKey("SignedInEver"))
        {
            PlayerPrefs.SetInt("SignedInEver", 0);
        }
        if(!PlayerPrefs.HasKey("BrakeHelpShown"))
        {
            PlayerPrefs.SetInt("BrakeHelpShown", 0);
        }
        if(!PlayerPrefs.HasKey("GemHelpShown"))
        {
            PlayerPrefs.SetInt("GemHelpShown", 0);
        }
        if(!PlayerPrefs.HasKey("Coinx2HelpShown"))
        {
            PlayerPrefs.SetInt("Coinx2HelpShown", 0);
        }
        if(!PlayerPrefs.HasKey("Coinx4HelpShown"))
        {
            PlayerPrefs.SetInt("Coinx4HelpShown", 0);
        }

    }

     public static Rect scaleRect (Rect rect)
    {
        // With widthRatio 2 and heightRatio 3, (10, 10, 120, 30) becomes (20, 30, 240, 90).
        return new Rect(rect.x * widthRatio, rect.y * heightRatio, rect.width * widthRatio, rect.height * heightRatio);
    }

    public static Rect getCenteredWindowRect(int width, int height)
    {
        // A 250 by 125 window at ratio 2 on a 1080-wide screen is 500 wide with x = (1080 - 500) /
        // 2 = 290.
        return new Rect((Screen.width - width * widthRatio)/2, (Screen.height - height * heightRatio)/2, width * widthRatio, height * heightRatio);
    }

    public static bool GUIButtonTexture2D(Rect r, Texture2D t)
    {
        GUI.DrawTexture(scaleRect(r), t);
        // The empty style draws nothing, so the texture drawn just before is what shows while the
        // button takes the click.
        return GUI.Button(scaleRect(r), string.Empty, string.Empty);
    }

    public static void GUIDrawRect (Rect position, Color color) 
    {
        position = scaleRect(position); 
        // One shared 1x1 texture and style are made on first use; each call recolours the pixel
        // and applies it right before its own draw.
        if (_staticRectTexture == null)
        { 
            _staticRectTexture = new Texture2D( 1, 1 ); 
        } 
        if (_staticRectStyle == null ) 
        { 
            _staticRectStyle = new GUIStyle(); 
        } 
        _staticRectTexture.SetPixel( 0, 0, color ); 
        _staticRectTexture.Apply(); 
        _staticRectStyle.normal.background = _staticRectTexture; 
        GUI.Box( position, GUIContent.none, _staticRectStyle ); 
    }
}
