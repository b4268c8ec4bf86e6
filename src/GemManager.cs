/*
 * Keeps one gem on the road ahead of the car once the car is past y 100000, and shows a help
 * window about gems once. Start places the gem at y 101000 in a random lane. Update moves it
 * forward whenever the car has left it more than 100000 units behind, and raises the help flag
 * during the first 100 units past 100000 while GemHelpShown is 0. While that flag is set, OnGUI
 * pauses the game every frame; OK stores the flag and resumes play.
 */
using UnityEngine;

public class GemManager : MonoBehaviour {

    public Transform gemPrefab;
    private Transform gemTransform;
    private Transform myCarTransform;
    public bool showGemHelpWindow;

    private GameManager gameManager;
    public GUISkin mySkin;
    public Texture2D gem;
    
    void Start () 
    {
        // Random.Range with ints excludes the upper bound, so the lane index is 0 to 3, covering
        // all four roadways.
        gemTransform = Instantiate(gemPrefab, new Vector3(Globals.roadways[Random.Range(0, 4)], 101000, -6), Quaternion.identity) as Transform;
        myCarTransform = GameObject.Find("MyCar").transform;

        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
		
    void Update () 
    {
        if(myCarTransform.position.y > 101000)
        {
            if(gemTransform.position.y < myCarTransform.position.y - 100000)
            {
                // The new spot is 2000 to 20000 units ahead of the car, in a random lane.
                gemTransform.position = new Vector3(Globals.roadways[Random.Range(0, 4)], myCarTransform.position.y + Random.Range(2000, 20000), -6);
                // Turned back on at each move, so a gem whose renderer was switched off shows
                // again.
                gemTransform.renderer.enabled = true;
            }
        }

        if(myCarTransform.position.y > 100000)
        {
            if(myCarTransform.position.y < 100100 && PlayerPrefs.GetInt("GemHelpShown") == 0)
            {
                showGemHelpWindow = true;
            }
        }
    }

    void OnGUI()
    {
        GUI.skin = mySkin;
        if(showGemHelpWindow)
        {
            gameManager.pause();
            GUI.ModalWindow(54, Globals.getCenteredWindowRect(250, 120), doGemHelpWindow, string.Empty);
        }
    }

    void doGemHelpWindow(int windowID)
    {
        GUI.DrawTexture(Globals.scaleRect(new Rect(10, 30, 30, 30)), gem);
        GUI.Label (Globals.scaleRect(new Rect(50, 20, 200, 50)),"<size="+(2 * Globals.fontSizeRatio)+"> NEEDED TO CONTINUE AFTER CRASH</size>");
        if(GUI.Button (Globals.scaleRect(new Rect (80, 80, 100, 30)), "<size="+(2 * Globals.fontSizeRatio)+">OK</size>"))
        {
            PlayerPrefs.SetInt("GemHelpShown", 1);
            showGemHelpWindow = false;
            gameManager.play();
        }
    }
}
