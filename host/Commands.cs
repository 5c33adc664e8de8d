using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reads commands, one a line, and plays frames of 1/60 s. Points are screen pixels from the top
/// left, as screen prints them.
/// </summary>
public static class Commands
{
	public static void Run(TextReader input)
	{
		string line;
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			float[] n = w.Skip(1).Select(a => { float f; return float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : float.NaN; }).ToArray();
			if (!run(w[0], w, n))
				Console.Error.WriteLine("unknown command: " + line);
		}
	}

	private static bool run(string command, string[] words, float[] n)
	{
		int count = n.Count(f => !float.IsNaN(f));
		if (command == "frames" && count == 1)
			for (int i = 0; i < (int)n[0]; i++)
				Engine.Frame();
		else if (command == "click" && count == 2)
		{
			Engine.Press(n[0], n[1]);
			Engine.Release(n[0], n[1]);
		}
		else if (command == "press" && count == 2)
			Engine.Press(n[0], n[1]);
		else if (command == "move" && count == 2)
			Engine.Move(n[0], n[1]);
		else if (command == "release" && count == 2)
			Engine.Release(n[0], n[1]);
		else if (command == "swipe" && count == 4)
			Engine.Swipe(n[0], n[1], n[2], n[3]);
		else if (command == "screen" && words.Length == 1)
			foreach (GUI.Control c in GUI.controls)
				Console.WriteLine(c.kind + " " + c.text + " " + c.rect + (c.disabled ? " disabled" : string.Empty));
		else if (command == "scene" && words.Length == 1)
			foreach (GameObject go in Engine.scene)
				Console.WriteLine(describe(go));
		else if (command == "send" && words.Length == 3 && Engine.scene.Any(go => go.name == words[1]))
			// A web page calls into the game this way, through SendMessage.
			Engine.send(Engine.scene.First(go => go.name == words[1]), words[2], null);
		else
			return false;
		return true;
	}

	private static string path(Transform t)
	{
		return t.parent == null ? t.name : path(t.parent) + "/" + t.name;
	}

	private static string describe(GameObject go)
	{
		Transform t = go.transform;
		string s = path(t) + " " + t.position;
		Vector3 p = Camera.main ? Camera.main.WorldToScreenPoint(t.position) : Vector3.zero;
		if (p.z > 0)
			s += string.Format(" at {0:0},{1:0}", p.x, Screen.height - p.y);
		if (t.localScale != Vector3.one)
			s += " scale " + t.localScale;
		if (!go.activeSelf)
			s += " inactive";
		foreach (Component c in go.components)
		{
			if (c is Renderer)
			{
				Renderer r = (Renderer)c;
				s += " renderer " + (r.enabled ? "on" : "off");
				Material m = r.sharedMaterial;
				if (m != null && m.mainTexture != null)
					s += " texture " + m.mainTexture.name;
				if (m != null && m.textureScale != new Vector2(1, 1))
					s += " tiling " + m.textureScale;
				if (m != null && (m.color.r != 1 || m.color.g != 1 || m.color.b != 1 || m.color.a != 1))
					s += " color " + m.color;
			}
			if (c is LineRenderer)
				s += " line " + ((LineRenderer)c).positions[0] + "-" + ((LineRenderer)c).positions[1];
			if (c is Rigidbody)
				s += " body " + (((Rigidbody)c).isKinematic ? "kinematic" : "loose") + " velocity " + ((Rigidbody)c).velocity + " drag " + ((Rigidbody)c).drag;
			if (c is SpringJoint)
				s += " joint " + (((SpringJoint)c).connectedBody ? path(((SpringJoint)c).connectedBody.transform) : "none");
			if (c is Collider && !((Collider)c).enabled)
				s += " collider off";
			if (c is TextMesh)
				s += " text \"" + ((TextMesh)c).text.Replace("\n", "\\n") + "\"";
			if (c is Animation)
				s += " clip " + (((Animation)c).playing ?? "none") + " clips " + string.Join(",", ((Animation)c).states.Keys);
			if (c is ParticleSystem)
				s += " particles " + (((ParticleSystem)c).playing ? "on" : "off");
			if (c is AudioSource)
				s += " sound " + (((AudioSource)c).enabled ? "on" : "off");
		}
		return s;
	}
}
