/*
 * Shows the shared lives count in this object's GUI text.
 */
using UnityEngine;

public class LivesCounter : MonoBehaviour {

	void OnGUI() 
	{
		guiText.text = GameVariables.currLives.ToString();
	}
}
