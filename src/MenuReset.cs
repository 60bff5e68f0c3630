/*
 * Menu entry that turns blue on hover and, when clicked, erases all saved preferences.
 */
using UnityEngine;

public class MenuReset : MonoBehaviour {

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
		PlayerPrefs.DeleteAll();
	}
}
