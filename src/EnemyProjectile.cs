using UnityEngine;

public class EnemyProjectile : MonoBehaviour {

	public float moveSpeed = 15f;
	public float maxLifeSpan = 1f;
	
	// Use this for initialization
	void Start () {
		// Removed after maxLifeSpan seconds even when it hits nothing.
		Destroy(this.gameObject, maxLifeSpan);

	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(Vector3.right * Time.deltaTime * moveSpeed);
	}


}
