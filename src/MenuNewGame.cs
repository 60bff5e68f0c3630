/*
 * Menu entry that turns blue on hover and loads GameScene when clicked.
 */
using UnityEngine;

public class MenuNewGame : MonoBehaviour {


	void OnMouseEnter()
	{
		guiText.color = new Color(0,96/255f,192/255f);
	}
	
	void OnMouseExit()
	{
		guiText.color = new Color(1,1,1);
	}

	void OnMouseDown()
	{
		Application.LoadLevel("GameScene");
	}

}
