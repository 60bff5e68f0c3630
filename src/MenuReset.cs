using UnityEngine;

public class MenuReset : MonoBehaviour {

	void OnMouseEnter()
	{
		guiText.color = new Color(0,96,192);
	}
	
	void OnMouseExit()
	{
		guiText.color = new Color(255,255,255);
	}
	
	void OnMouseDown()
	{
		// Clears every saved preference, not only the high score key.
		PlayerPrefs.DeleteAll();
	}
}
