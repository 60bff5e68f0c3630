/*
 * Displays the saved high score, or 0 when none is stored.
 */
using UnityEngine;

public class MenuHighScore : MonoBehaviour {

	void OnGUI()
	{
		int highscore = PlayerPrefs.GetInt("highScore", 0);
		guiText.text = highscore.ToString();
	}
}
