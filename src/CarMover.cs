using UnityEngine;

/// <summary>
/// The player's car. It waits for play(), then speeds up from Globals.initialSpeed to topSpeed and
/// drives up the road (+y); a held touch in the bottom fifth of the screen steers, a new touch above
/// it fires a missile. It collects coins and gems, and hitting something solid ends the run.
/// </summary>
public class CarMover : MonoBehaviour {

    public float speed;
    public float topSpeed;
    public float acceleration;
    public float handling;
    public float missileSpeed;
    public int price;
    private bool driving;

    private GameManager gameManager;
    private AdManager adManager;

    void Start () 
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
    }

    void Update () 
    {
        // Touches in the bottom fifth of the screen steer; a new touch above them fires.
        bool touched = Input.touchCount > 0;
        bool steering = touched && Input.GetTouch(0).position.y < Screen.height / 5;
        if(touched && !steering && Input.GetTouch(0).phase == TouchPhase.Began && gameManager.allWindowsClosed() && !gameManager.onReadyState())
        {
            GameObject missile = Instantiate(Globals.missilePrefab, new Vector3(transform.position.x, transform.position.y + 100, transform.position.z), Quaternion.identity) as GameObject;
            missile.GetComponent<Missile>().speed = missileSpeed;
        }

        if(!driving)
        {
            return;
        }
        speed = Mathf.Min(speed + acceleration * Time.deltaTime, topSpeed);
        float x = transform.position.x;
        if(steering)
        {
            // The touched half of the screen gives the side; the car stays within the outer lanes.
            x += (Input.GetTouch(0).position.x < Screen.width / 2 ? -handling : handling) * Time.deltaTime;
            x = Mathf.Clamp(x, Globals.roadways[0], Globals.roadways[Globals.roadways.Length - 1]);
        }
        transform.position = new Vector3(x, transform.position.y + speed * Time.deltaTime, transform.position.z);
    }

    void OnTriggerEnter (Collider other)
    {
        // A hidden coin or gem was taken already; its manager shows it again when it moves it ahead.
        int coins = other.tag == "Coin" ? 1 : other.tag == "Coinx2" ? 2 : other.tag == "Coinx4" ? 4 : 0;
        if((coins > 0 || other.tag == "Gem") && other.renderer.enabled)
        {
            other.renderer.enabled = false;
            if(coins > 0)
            {
                gameManager.incrementCoin(coins);
            }
            else
            {
                gameManager.incrementGem();
            }
        }
    }

    void OnCollisionEnter (Collision collision)
    {
        // The object hit is removed, so that the run can go on after CONTINUE.
        speed = 0;
        driving = false;
        Destroy(collision.gameObject);
        gameManager.showGameOverWindow = true;
        adManager.gameOverCount++;
    }

    public void play ()
    {
        driving = true;
        if(speed < Globals.initialSpeed)
        {
            speed = Globals.initialSpeed;
        }
    }

    public void pause ()
    {
        driving = false;
    }
}
