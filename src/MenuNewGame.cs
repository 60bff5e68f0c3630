using UnityEngine;

public class MenuNewGame : MonoBehaviour {


	void OnMouseEnter()
	{
		// Hover tint is set on enter and reset to white on exit.
		guiText.color = new Color(0,96,192);
	}
	
	void OnMouseExit()
	{
		guiText.color = new Color(255,255,255);
	}

	void OnMouseDown()
	{
		Application.LoadLevel("GameScene");
	}

}
