using UnityEngine;

/// <summary>
/// The missile prefab's script: flies up the road at the speed the car gives it, destroys the first
/// solid object it hits together with itself, and goes once it is far ahead of the car.
/// </summary>
public class Missile : MonoBehaviour {

    public float speed;
    private Transform myCarTransform;

    void Start () 
    {
        myCarTransform = GameObject.Find("MyCar").transform;
    }

    void Update () 
    {
        transform.position = new Vector3(transform.position.x, transform.position.y + speed * Time.deltaTime, transform.position.z);
        if(transform.position.y > myCarTransform.position.y + 2000)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter (Collider other)
    {
        // Coins and gems are triggers; the missile flies through them.
        if(!other.isTrigger)
        {
            Destroy(other.gameObject);
            Destroy(gameObject);
        }
    }
}
