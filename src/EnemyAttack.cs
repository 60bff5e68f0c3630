/*
 * Each frame the enemy turns toward the object named Player and, when fireRate seconds have passed
 * since its last shot, spawns a projectile and plays its sound; without a Player it stays idle.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour {

	public GameObject enemyProjectile;
	public Transform enemyProjectileSpawn;
	public float fireRate = 0.2f;
	private float nextFire;
	public AudioClip enemyProjectileSound;


	// Update is called once per frame
	void Update () {

		GameObject target = GameObject.Find("Player");

		if (target != null) 
		{
			transform.LookAt(target.transform.position, Vector3.forward);

			if (Time.time > nextFire)
			{
				nextFire = Time.time + fireRate;
				Instantiate(enemyProjectile, enemyProjectileSpawn.position, enemyProjectileSpawn.rotation*Quaternion.Euler(0,-90,0));
				audio.PlayOneShot(enemyProjectileSound);
			}		
		}
	}
}
