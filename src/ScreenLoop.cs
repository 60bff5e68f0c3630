/*
 * Wraps an object across the screen once none of its renderers is visible, setting the offending
 * coordinate to its negation shifted by 0.1. The xLoop and yLoop flags allow one wrap per axis
 * until a renderer becomes visible again.
 */
using UnityEngine;

public class ScreenLoop : MonoBehaviour
{
	private Renderer[] allRenderers;
	private bool xLoop = false;
	private bool yLoop = false;
	
	void Start () 
	{
		allRenderers = GetComponentsInChildren<Renderer>();
	}
	
	void Update () 
	{
		foreach (Renderer renderer in allRenderers) 
		{
			if (renderer.isVisible)
			{
				xLoop = false;
				yLoop = false;
				// Any visible renderer rearms both flags and skips wrapping this frame.
				return;
			}
		}

		Vector3 temp = transform.position;
		var viewportPosition = Camera.main.WorldToViewportPoint(transform.position);
		
		if (xLoop == false && viewportPosition.x < 0)
		{
			// For example, leaving the left edge at x = -9.5 places the object at 9.4.
			temp.x = -temp.x-0.1f;
			xLoop = true;
		}
		else if(xLoop == false && viewportPosition.x > 1f)
		{
			temp.x = -temp.x+0.1f;
			xLoop = true;
		}
		if (yLoop == false && viewportPosition.y < 0)
		{
			temp.y = -temp.y-0.1f;
			yLoop = true;
		}
		else if (yLoop == false && viewportPosition.y > 1f)
		{
			temp.y = -temp.y+0.1f;
			yLoop = true;
		}


		transform.position = temp;
	}
	
	
}
