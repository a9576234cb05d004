// Stand-in for a Unity player build (ProjectBB's stubs): starts TitleScene and runs the player's commands from standard input.
using System;
using System.IO;
using UnityEngine;

namespace ProjectBB.Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = Path.Combine(Directory.GetCurrentDirectory(), "playerdata");
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length)
					data = Path.GetFullPath(args[++i]);
				else
				{
					Console.Error.WriteLine("usage: Player [--data DIR]  (commands on standard input)");
					return 2;
				}
			}
			Directory.CreateDirectory(data);
			// Unity's Application.persistentDataPath is read-only, but this stub lets it be set to
			// the --data folder.
			Application.persistentDataPath = data;
			Engine.Start("TitleScene");
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				if (line.Trim().Length == 0)
					continue;
				Engine.Print("> " + line.Trim());
				if (!Host.Execute(line))
					break;
			}
			Engine.Output.Flush();
			return Engine.ErrorCount > 0 ? 1 : 0;
		}
	}
}
