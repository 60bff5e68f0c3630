/*
 * The player's shot flies along its local right axis and expires after maxLifeSpan seconds. On
 * hitting a Destroyable object it splits or removes it, keeps the shared obstacle count in step,
 * scores a point and destroys both itself and the target.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

	public float moveSpeed = 15f;
	public float maxLifeSpan = 1f;
	public AudioClip bigBoomSound;
	public AudioClip smallBoomSound;
	public GameObject bigExplosion;
	public GameObject smallExplosion;
	public GameObject smallAsteroid;
	public GameObject weaponUpgrade;

	// Use this for initialization
	void Start () {
		Destroy(this.gameObject, maxLifeSpan);
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(Vector3.right*Time.deltaTime*moveSpeed);
	}

	void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.tag == "Destroyable")
		{

			if (col.gameObject.name == "Big Asteroid(Clone)")

			{			
				Instantiate(smallAsteroid, transform.position, Random.rotation);
				Instantiate(smallAsteroid, transform.position, Random.rotation);
				Instantiate(smallAsteroid, transform.position, Random.rotation);
				// Three small asteroids appear and the big one is destroyed below, so the count
				// rises by 2.
				GameVariables.currObstacles += 2;
				GameObject go = Instantiate (bigExplosion, col.gameObject.transform.position, Quaternion.identity) as GameObject;
				Destroy (go, 5f);
				Camera.main.audio.PlayOneShot(bigBoomSound);
			}
			else if(col.gameObject.name == "Small Asteroid(Clone)")

			{	
				GameObject go = Instantiate (smallExplosion, col.gameObject.transform.position, Quaternion.identity) as GameObject;
				Destroy (go, 5f);
				GameVariables.currObstacles--;
				Camera.main.audio.PlayOneShot(smallBoomSound);
			}
			else if (col.gameObject.name == "Enemy(Clone)")
			{
				// A destroyed enemy leaves a weapon upgrade pickup where the shot hit.
				Instantiate (weaponUpgrade, transform.position, Random.rotation);
				GameObject go = Instantiate (bigExplosion, col.gameObject.transform.position, Quaternion.identity) as GameObject;
				Destroy (go, 5f);
				GameVariables.currObstacles--;
				Camera.main.audio.PlayOneShot(smallBoomSound);
			}

			// Any Destroyable hit scores a point unless the game is over, including one whose name
			// matched no branch above.
			if(GameVariables.gameOver == false)
			{
				GameVariables.currScore++;
			}

			Destroy (col.gameObject);
			Destroy (gameObject);
		}
	}
}
