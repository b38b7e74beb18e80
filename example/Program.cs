// The example: `dotnet run --project example [-- --aspect W:H] [--assetbundle] [--data DIR]`,
// then one command a line on standard input; the screen is printed after each.
// --signin-fails makes the game-service sign-in fail (the stand-in's Social.SignInFails).
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Host host = new Host(args);
		Console.WriteLine(host.Screen());
		string line;
		while (!host.Quit && (line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			if (!host.Run(line)) { Console.WriteLine("unknown command or target: " + line); }
			Console.WriteLine(host.Screen());
		}
	}
}
