using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// One run of the host: the scene built afresh with a prefs file of its own, driven by the host's
/// commands, with what it prints read back.
/// </summary>
public class Play
{
	public readonly string prefs;

	public Play(string prefsText = "", int seed = 0, int width = 1024, int height = 768, string prefsFile = null)
	{
		prefs = prefsFile ?? Path.GetTempFileName();
		if (prefsFile == null)
			File.WriteAllText(prefs, prefsText);
		UnityEngine.Screen.SetResolution(width, height, false);
		PlayerPrefs.path = prefs;
		global::Scene.Build();
		UnityEngine.Random.seed = seed;
	}

	/// <summary>
	/// The next start, reading what this run saved.
	/// </summary>
	public Play Restart(int seed = 0)
	{
		return new Play(seed: seed, width: UnityEngine.Screen.width, height: UnityEngine.Screen.height, prefsFile: prefs);
	}

	public string Do(string commands)
	{
		TextWriter old = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Commands.Run(new StringReader(commands));
		}
		finally
		{
			Console.SetOut(old);
		}
		return output.ToString();
	}

	public string Scene(string path)
	{
		return Do("scene").Split('\n').FirstOrDefault(l => l.StartsWith(path + " ("));
	}

	private static float[] numbers(string text)
	{
		return text.Split(' ', ',', 'x').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
	}

	/// <summary>
	/// Where an object stands on the screen, as scene prints it.
	/// </summary>
	public Vector2 At(string path)
	{
		string line = Scene(path);
		float[] p = numbers(line.Substring(line.IndexOf(" at ") + 4).Split(' ')[0]);
		return new Vector2(p[0], p[1]);
	}

	public string Screen()
	{
		return Do("screen");
	}

	/// <summary>
	/// The centre of the first control drawn last frame whose line holds the text.
	/// </summary>
	public Vector2 Control(string text)
	{
		string line = Screen().Split('\n').First(l => l.Contains(text));
		string[] words = line.Replace(" disabled", string.Empty).Trim().Split(' ');
		float[] r = numbers(string.Join(" ", words.Skip(words.Length - 3)));
		return new Vector2(r[0] + r[2] / 2, r[1] + r[3] / 2);
	}

	public string Click(string text, int frames = 1)
	{
		Vector2 p = Control(text);
		return Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}\nframes {2}", p.x, p.y, frames));
	}

	public static string Point(string command, Vector2 p)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}\n", command, p.x, p.y);
	}
}
