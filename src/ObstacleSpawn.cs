/*
 * Spawns an asteroid at this object's position after a random delay, but only while the shared
 * obstacle count is below its cap and no collider overlaps the spawn sphere.
 */
using UnityEngine;

public class ObstacleSpawn : MonoBehaviour {

	public GameObject newAsteroid;
	public int minSpawnDelay = 3;
	public int maxSpawnDelay = 10;
	public float spawnBlockRadius = 1f;

	private float nextSpawn;


	
	// Use this for initialization
	void Start () {
		// With int arguments Random.Range excludes the maximum, so the defaults give whole-second
		// delays from 3 to 9.
		nextSpawn = Time.time + Random.Range (minSpawnDelay, maxSpawnDelay);
	}
	
	// Update is called once per frame
	void Update () {

		if(GameVariables.currObstacles < GameVariables.maxObstacles && 
		   Time.time > nextSpawn && 
		   Physics.OverlapSphere(transform.position, spawnBlockRadius).Length == 0)
		{
			nextSpawn = Time.time + Random.Range (minSpawnDelay, maxSpawnDelay);
			Quaternion newRotation = new Quaternion(0,0,Random.Range(0,100)/100f,1); 
			Instantiate(newAsteroid, transform.position, newRotation);
			// The shared count rises here and falls when player shots or collisions remove
			// obstacles.
			GameVariables.currObstacles++;
		}

	}
}
