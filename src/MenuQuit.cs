using UnityEngine;

public class MenuQuit : MonoBehaviour {

	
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
		// Application.Quit has no effect when running inside the editor.
		Application.Quit();
	}
	
}
