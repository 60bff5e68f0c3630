/*
 * Drives the game as a text console: each input line either sets part of the static Input state,
 * sends a mouse message to a named active object, or steps the engine a number of 1/60 s frames
 * and then prints every active object's text and position. Any line that throws, an empty one
 * included, is echoed after "cannot read:" and the loop goes on.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The host: loads MenuScene, then plays typed commands until the input ends or the game quits.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Levels.Register();
Engine.Load("MenuScene");
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
	// At most three pieces, so a mouse target keeps its spaces: "mouse down New Game" gives down
	// and New Game.
	var word = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
	try
	{
		switch (word[0])
		{
			case "tilt": Input.acceleration = new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0); break;
			case "press": Input.buttonsHeld.Add(word[1]); break;
			case "release": Input.buttonsHeld.Remove(word[1]); break;
			case "touch": Input.touchCount = int.Parse(word[1]); break;
			case "mouse": GameObject.Find(word[2]).SendMessage(word[1] switch { "enter" => "OnMouseEnter", "exit" => "OnMouseExit", "down" => "OnMouseDown", _ => throw new FormatException() }); break;
			case "run":
				for (int i = int.Parse(word[1]); i > 0 && !Application.quitRequested; i--)
					Engine.Step(1 / 60f);
				Print();
				break;
			default: throw new FormatException();
		}
	}
	catch (Exception)
	{
		Console.WriteLine("cannot read: " + line);
	}
}

static void Print()
{
	Console.WriteLine($"-- t = {Time.time:0.00} s");
	foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
	{
		var text = o.GetComponent<GUIText>();
		if (text != null && text.enabled)
			Console.WriteLine($"{o.name}: {text.text} (colour {text.color.r * 255:0},{text.color.g * 255:0},{text.color.b * 255:0})");
		var renderer = o.GetComponent<Renderer>();
		if (renderer != null)
			Console.WriteLine($"{o.name} {o.transform.position.x:0.0},{o.transform.position.y:0.0} (alpha {renderer.material.color.a})");
	}
}
