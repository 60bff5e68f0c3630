/*
 * Holds the score, lives, obstacle count, obstacle cap and game-over flag as statics that other
 * scripts share, reset from the inspector values when Start runs.
 */
using UnityEngine;

public class GameVariables : MonoBehaviour {

	public int startScore = 0;
	public int startLives = 5;
	public int setMaxObstacles = 10;
	
	public static int currScore;
	public static int currLives;
	public static int maxObstacles;
	public static int currObstacles;

	public static bool gameOver;

	void Start() {
		currScore = startScore;
		currLives = startLives;
		currObstacles = 0;
		maxObstacles = setMaxObstacles;
		gameOver = false;
	}
}
