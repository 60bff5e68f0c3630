using UnityEngine;

public class ScoreCounter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnGUI() 
	{
		// Rewritten on every GUI event, so it always shows the current score.
		guiText.text = GameVariables.currScore.ToString();
	}
}
