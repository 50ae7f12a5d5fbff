// The start: loads MainMenu, then reads one command a line from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Game.Start();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			Game.Command(line);
	}
}
