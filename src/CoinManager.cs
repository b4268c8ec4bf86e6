/*
 * Keeps three coins and one coin attraction a short distance ahead of the car and moves them
 * forward as the car drives past. The coins get a higher-value prefab once at 72000 and again at
 * 360000 units, and a help window can appear at each of these two switches. Update handles the
 * recycling and the prefab switch and sets the window flags. OnGUI then pauses the game and shows
 * a modal window for each flag that is set. Pressing OK saves the flag to PlayerPrefs, clears it
 * and resumes the game.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour {
	public Transform[] coinPrefabs;
	public Transform[] coinAttractionPrefabs;
	private Transform[] coinTransforms;
	private Transform[] coinAttractionTransforms;
	private Transform myCarTransform;
	/// <summary>
	/// Index into coinPrefabs that goes 0, 1, 2, so coinPrefabs needs at least three entries.
	/// </summary>
	private int currentPrefabIndex = 0;
	public bool showCoinx2HelpWindow = false;
	public bool showCoinx4HelpWindow = false;
	private GameManager gameManager;
	public GUISkin mySkin = null;
	public Texture2D coin = null;
	public Texture2D coinx2 = null;
	public Texture2D coinx4 = null;

	
	void Start() {
		coinTransforms = new Transform[3];
		coinAttractionTransforms = new Transform[1];
		// The integer Random.Range excludes its upper bound, so a lane index from 0 to 3 is picked
		// and Globals.roadways needs four entries. Coins start 500 apart, at 1000, 1500 and 2000.
		coinTransforms[0] = (Transform)Instantiate(coinPrefabs[0], new Vector3(Globals.roadways[Random.Range(0, 4)], 1000f, -6f), Quaternion.identity);
		coinTransforms[1] = (Transform)Instantiate(coinPrefabs[0], new Vector3(Globals.roadways[Random.Range(0, 4)], 1500f, -6f), Quaternion.identity);
		coinTransforms[2] = (Transform)Instantiate(coinPrefabs[0], new Vector3(Globals.roadways[Random.Range(0, 4)], 2000f, -6f), Quaternion.identity);

		// Picks prefab 0 to 8, so nine attraction prefabs are needed. It sits 500 above the last
		// coin.
		coinAttractionTransforms[0] = (Transform)Instantiate(coinAttractionPrefabs[Random.Range(0, 9)], new Vector3(0f, 2500f, -6f), Quaternion.identity);

		myCarTransform = GameObject.Find("MyCar").transform;
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManager>();
	}
	
	void Update() {
		// Below 3000 the starting layout stays in place.
		if(myCarTransform.position.y > 3000) {
			// The current index is checked so each switch happens only once: index 0 moves to 1
			// past 72000, and index 1 moves to 2 past 360000.
			if(myCarTransform.position.y > 360000 && currentPrefabIndex == 1) {
				// GetInt returns 0 for a missing key, so the window shows until OK has been
				// pressed once.
				if (PlayerPrefs.GetInt("Coinx4HelpShown") == 0) {
					showCoinx4HelpWindow = true;
				}
				changeCoinObjects();
			} else if (myCarTransform.position.y > 72000 && currentPrefabIndex == 0) {
				if (PlayerPrefs.GetInt("Coinx2HelpShown") == 0) {
					showCoinx2HelpWindow = true;
				}
				changeCoinObjects();
			}
			// Coin 0 is the lowest, so once it is 2000 behind the car the whole set jumps 3000.
			// For example, with the car at 3001, coins at 1000, 1500 and 2000 move to 4000, 4500
			// and 5000, and the attraction moves to 5500.
			if(coinTransforms[0].position.y < myCarTransform.position.y - 2000) {
				for (int i = 0; i < coinTransforms.Length; i++) {
					coinTransforms[i].position = new Vector3(Globals.roadways[Random.Range(0, 4)], coinTransforms[i].position.y + 3000f, -6f);
					foreach(Transform child in coinTransforms[i]) { // in case there are colliders with the coin (they have them)
					   child.renderer.enabled = true; // make any children of the coin objects visible again
					}
				}
				for (int i = 0; i < coinAttractionTransforms.Length; i++) {
					coinAttractionTransforms[i].position = new Vector3(0f, coinAttractionTransforms[i].position.y + 3000f, -6f);
					foreach(Transform child in coinAttractionTransforms[i]) { // in case there are colliders with the coin (they have them)
						child.renderer.enabled = true; // make any children of the coin objects visible again
					}
				}
			}
		}
	}

	void OnGUI() {
		GUI.skin = mySkin;
		if(showCoinx2HelpWindow) {
			// pause is called on every GUI pass while the flag stays set.
			gameManager.pause ();
			GUI.ModalWindow(54, Globals.getCenteredWindowRect(200, 120), doCoinx2HelpWindow, string.Empty);
		}
		if(showCoinx4HelpWindow) {
			gameManager.pause ();
			GUI.ModalWindow(55, Globals.getCenteredWindowRect(200, 120), doCoinx4HelpWindow, string.Empty);
		}
	}
	
	void doCoinx2HelpWindow(int windowID) {
		GUI.DrawTexture(Globals.scaleRect(new Rect(30, 30, 30, 30)), coinx2);
		GUI.Label(Globals.scaleRect(new Rect(70, 30, 70, 30)), "<size=" + (3 * Globals.fontSizeRatio) + ">= 2 X</size>");
		GUI.DrawTexture(Globals.scaleRect(new Rect(140, 30, 30, 30)), coin);
		if(GUI.Button(Globals.scaleRect(new Rect(50, 80, 100, 30)), "<size=" + (2 * Globals.fontSizeRatio) + ">OK</size>")) {
			// Setting the key to 1 keeps this window from showing in later sessions.
			PlayerPrefs.SetInt("Coinx2HelpShown", 1);
			showCoinx2HelpWindow = false;
			gameManager.play ();
		}
	}

	void doCoinx4HelpWindow(int windowID) {
		GUI.DrawTexture(Globals.scaleRect(new Rect(30, 30, 30, 30)), coinx4);
		GUI.Label(Globals.scaleRect(new Rect(70, 30, 70, 30)), "<size=" + (3 * Globals.fontSizeRatio) + ">= 4 X</size>");
		GUI.DrawTexture(Globals.scaleRect(new Rect(140, 30, 30, 30)), coin);
		if(GUI.Button(Globals.scaleRect(new Rect(50, 80, 100, 30)), "<size=" + (2 * Globals.fontSizeRatio) + ">OK</size>")) {
			PlayerPrefs.SetInt("Coinx4HelpShown", 1);
			showCoinx4HelpWindow = false;
			gameManager.play ();
		}
	}

	/// <summary>
	/// The old coins are destroyed and three new ones are built from the next prefab, 1000 to 2000
	/// ahead of the car. The attraction object is reused: it is moved 2500 ahead and its children
	/// are made visible.
	/// </summary>
	private void changeCoinObjects() {
		currentPrefabIndex++;
		for (int i = 0; i < coinTransforms.Length; i++) {
			Destroy (coinTransforms[i].gameObject);
		}
		for (int i = 0; i < coinAttractionTransforms.Length; i++) {
			foreach(Transform child in coinAttractionTransforms[i]) { // in case there are colliders with the coin (they have them)
				child.renderer.enabled = true; // make any children of the coin objects visible again
			}
		}

		coinTransforms[0] = (Transform)Instantiate(coinPrefabs[currentPrefabIndex], new Vector3(Globals.roadways[Random.Range(0, 4)], myCarTransform.position.y + 1000f, -6f), Quaternion.identity);
		coinTransforms[1] = (Transform)Instantiate(coinPrefabs[currentPrefabIndex], new Vector3(Globals.roadways[Random.Range(0, 4)], myCarTransform.position.y + 1500f, -6f), Quaternion.identity);
		coinTransforms[2] = (Transform)Instantiate(coinPrefabs[currentPrefabIndex], new Vector3(Globals.roadways[Random.Range(0, 4)], myCarTransform.position.y + 2000f, -6f), Quaternion.identity);

		coinAttractionTransforms[0].position = new Vector3(0f, myCarTransform.position.y + 2500f,  -6f);
	}
}
