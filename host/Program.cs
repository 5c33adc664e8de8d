using UnityEngine;

/// <summary>
/// Starts the game at 1024x768, or at the WxH given as the first argument, then reads commands.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0)
		{
			string[] size = args[0].Split('x');
			Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), false);
		}
		Scene.Build();
		Commands.Run(System.Console.In);
	}
}
