/*
 * Drives the player ship: phone tilt steers and thrusts it, Fire1 or any touch shoots, and
 * collisions cost lives, destroy obstacles or grant a timed triple shot. DamageShip removes a life
 * only outside the mercy window and then starts a new one, during which Update blinks the ship's
 * renderers. When Escape is pressed or lives run out, Update saves any new high score, shows the
 * Game Over text, explodes and deactivates the ship, and returns to MenuScene three seconds later.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	public float moveSpeed = 10f;
	public float rotationSpeed = 100f;
	public GameObject shipProjectile;
	public Transform projectileSpawn;
	public Transform bonusProjectileSpawn1;
	public Transform bonusProjectileSpawn2;
	public float fireRate = 0.2f;
	private float nextFire;
	public GameObject bigExplosion;
	public GameObject smallExplosion;
	public GameObject bigAsteroid;
	public GameObject smallAsteroid;
	public AudioClip projectileSound;
	public AudioClip shipHitSound;

	private float timeInvulnerabilityEnds;
	private bool invulnerable = false;
	public float mercyTimeAfterHit = 2f;

	public float weaponUpgradeDuration;
	private bool weaponUpgrade;
	private float timeWeaponUpgradeEnds;


	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {


		// Tilt is scaled and clamped: an x acceleration of 0.05 gives half the turn rate, and 0.1
		// or more saturates at full.
		float horizontalInput = Mathf.Clamp(Input.acceleration.x*10f, -1f, 1f);
		// Thrust is zero at y tilt of -1/3 or lower and full at 0 or above; y = -0.2 gives 0.4 of
		// moveSpeed.
		float verticalInput = Mathf.Clamp(Input.acceleration.y*3f+1f, 0f, 1f);


		transform.Rotate(0, 0, horizontalInput*Time.deltaTime*rotationSpeed);
		// The ship's forward direction is its local right axis.
		transform.Translate(Vector3.right*verticalInput*Time.deltaTime*moveSpeed);

		if (Input.GetButton("Fire1") || Input.touchCount > 0)
		{			
			if (Time.time > nextFire)
			{
				nextFire = Time.time + fireRate;
				Instantiate(shipProjectile, projectileSpawn.position, projectileSpawn.rotation);
				Camera.main.audio.PlayOneShot(projectileSound);
				
				// With the upgrade, each shot also fires from the two bonus spawn points.
				if (weaponUpgrade) 
				{
					Instantiate(shipProjectile, bonusProjectileSpawn1.position, bonusProjectileSpawn1.rotation);
					Instantiate(shipProjectile, bonusProjectileSpawn2.position, bonusProjectileSpawn2.rotation);
				}
			}
		}

		if(invulnerable)
		{
			// Expiry is checked before the blink so the final pass restores full alpha on every
			// renderer.
			if (Time.time > timeInvulnerabilityEnds)
			{
				invulnerable = false;
			}
		
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
			
			foreach (Renderer renderer in renderers)
			{
				Color tempColor = renderer.material.color;
				
				if(invulnerable == false)
				{
					tempColor.a = 1f;
				}
				else if((Time.fixedTime)%(0.2f) < 0.1f)
				{
					// In the first half of each 0.2 s fixed-time cycle the ship is drawn at 0.3
					// alpha, producing the blink.
					tempColor.a = .3f;
				}
				else
				{
					tempColor.a = 1f;
				}
				
				renderer.material.color = tempColor;
			}
		}

	
		if(Input.GetButton("Escape") || GameVariables.currLives < 1)
		{
			// Deactivating the ship at the end of this block stops its Update, so the game-over
			// steps run only once.
			GameVariables.gameOver = true;
			// The stored high score defaults to 0, so any positive score is saved on a first game.
			int highscore = PlayerPrefs.GetInt("highScore",0);
			
			if(GameVariables.currScore > highscore)
			{
				Debug.Log ("new high score:" + GameVariables.currScore.ToString());
				PlayerPrefs.SetInt("highScore", GameVariables.currScore);
			}

			GameObject gameOverText = GameObject.Find("Game Over Text");

			if (gameOverText != null)
			{
				gameOverText.GetComponent<GUIText>().enabled = true;
			}

			// The delayed call gives the explosion and Game Over text three seconds on screen
			// before the menu loads.
			Invoke("LoadMenuWithDelay", 3);
			Instantiate(bigExplosion,gameObject.transform.position, Quaternion.identity);
			gameObject.SetActive(false);
			Camera.main.audio.PlayOneShot(shipHitSound);
		}

		if (weaponUpgrade && timeWeaponUpgradeEnds < Time.time)
		{
			Debug.Log("weapon upgrade expired");
			weaponUpgrade = false;
		}

	}
			
	void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.tag == "Destroyable")
		{				
			// Names are matched against Instantiate's naming, which appends (Clone); these checks
			// only pick the explosion, each removed after 5 seconds.
			if (col.gameObject.name == "Big Asteroid(Clone)")
			{
				GameObject go = Instantiate (bigExplosion, col.gameObject.transform.position, Quaternion.identity) as GameObject;
				Destroy (go, 5f);
			}
			else if(col.gameObject.name == "Small Asteroid(Clone)")
			{
				GameObject go = Instantiate (smallExplosion, col.gameObject.transform.position, Quaternion.identity) as GameObject;
				Destroy (go, 5f);
			}
			else if (col.gameObject.name == "Enemy(Clone)")
			{
				GameObject go = Instantiate (bigExplosion, col.gameObject.transform.position, Quaternion.identity) as GameObject;
				Destroy (go, 5f);
			}

			// Every Destroyable contact, whatever its name, lowers the shared obstacle count and
			// is destroyed, even when the mercy window means no life is lost.
			DamageShip();
			Camera.main.audio.PlayOneShot(shipHitSound);
			GameVariables.currObstacles--;
			Destroy (col.gameObject);
		}
		else if (col.gameObject.tag == "PickUp")
		{
			weaponUpgrade = true;
			// A second pickup restarts the timer from now rather than adding to it.
			timeWeaponUpgradeEnds = Time.time + weaponUpgradeDuration;
			Debug.Log("weapon upgrade picked up");
			Destroy(col.gameObject);
		}
		else if (col.gameObject.name == "Enemy Projectile(Clone)")
		{
			// Enemy shots damage the ship but leave the obstacle count unchanged.
			DamageShip();
			Camera.main.audio.PlayOneShot(shipHitSound);
			GameObject go = Instantiate (smallExplosion, col.gameObject.transform.position, Quaternion.identity) as GameObject;
			Destroy (go, 5f);
			Destroy (col.gameObject);
		}

	}

	void DamageShip()
	{
		// Hits inside the mercy window are ignored; with mercyTimeAfterHit 2, a hit at 10 s
		// protects until 12 s.
		if (Time.time > timeInvulnerabilityEnds)
		{
			invulnerable = true;
			timeInvulnerabilityEnds = Time.time + mercyTimeAfterHit;
			GameVariables.currLives--;
		}
	}

	void LoadMenuWithDelay()
	{
		Application.LoadLevel("MenuScene");
	}
}
