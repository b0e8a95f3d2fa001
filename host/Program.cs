// The start: loads INTERNAL_SCENE_LOADER and runs the frame loop, one typed command a line:
//   click NAME        click the named button (or collider)
//   press KEY         press a key (UpArrow, LeftArrow, W, ...)
//   drag NAME DX DY   drag from the named object by an offset in pixels
//   wait SECONDS      let game time pass
//   show              print what the screen holds
//   quit              end the game
using System;
using System.Globalization;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Game.Start();
			Console.WriteLine("Game started. Commands: click NAME, press KEY, drag NAME DX DY, wait SECONDS, show, quit");
			string line;
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			{
				var reply = Commands.Run(line);
				if (reply != null) Console.Write(reply);
			}
			Console.WriteLine("Game ended.");
			return 0;
		}
	}
}
