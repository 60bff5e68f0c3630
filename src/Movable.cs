using UnityEngine;

public class Movable : MonoBehaviour {

	public float moveSpeed = 10f;

	// Update is called once per frame
	void Update () {
		transform.Translate(Vector3.up*Time.deltaTime*moveSpeed);
		// Pins z to 0 so objects stay on the play plane.
		transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
	}
}
