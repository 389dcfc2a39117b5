// Starts the game as the Unity player would, then reads touches and commands from standard input.
using System;

static class Program
{
	static void Main(string[] _args)
	{
		string scene = "Intro", fb = null;
		int seed = Environment.TickCount;
		bool amazon = false, offline = false, noFill = false;
		for (int i = 0; i < _args.Length; i++)
		{
			switch (_args[i])
			{
			case "--seed": seed = int.Parse(_args[++i]); break;
			case "--amazon": amazon = true; break;
			case "--fb": fb = _args[++i]; break;
			case "--offline": offline = true; break;
			case "--no-fill": noFill = true; break;
			default: scene = _args[i]; break;
			}
		}
		Session session = new Session(scene, seed, amazon, fb, offline, noFill);
		Console.Write(session.Flush());
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Console.Write(session.Do(line));
		}
	}
}
