// Stand-in for the Facebook SDK: sign-in and a small social graph kept in memory, read at FB.Init
// from a JSON file (environment variable FB_GRAPH, else stubs/Facebook/graph.json beside the
// program). Answers arrive on a later frame, as a network's would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

public delegate void InitDelegate();

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	internal FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}
}

public static class FbDebug
{
	public static void Log(string message)
	{
		Console.WriteLine("FB: " + message);
	}
}

public class FBSettings : ScriptableObject
{
	private readonly List<string> _appIds = new List<string>(), _appLabels = new List<string>();
	private int _selected;

	public static string IosURLSuffix;
	public static bool Cookie, Logging, Status, FrictionlessRequests;

	private static void put(List<string> list, int index, string value)
	{
		while (list.Count <= index)
			list.Add(string.Empty);
		list[index] = value;
	}

	public void SetAppId(int index, string value) { put(_appIds, index, value); }
	public void SetAppLabel(int index, string value) { put(_appLabels, index, value); }
	public void SetAppIndex(int index) { _selected = index; }

	/// <summary>
	/// The selected app id of the settings asset in Resources.
	/// </summary>
	internal static string AppId
	{
		get
		{
			FBSettings s = Resources.Load("FacebookSettings") as FBSettings;
			return s != null && s._selected < s._appIds.Count ? s._appIds[s._selected] : null;
		}
	}
}

public static class FB
{
	private class Person
	{
		public string id, name, picture;
		public int? score;
	}

	private static bool _initialized, _loggedIn;
	private static string _dir;
	private static Person _me;
	private static List<Person> _friends = new List<Person>(), _invitable = new List<Person>();
	private static string[] _scopes = new string[0];
	private static readonly Dictionary<string, byte[]> _photos = new Dictionary<string, byte[]>();
	private static int _ids;

	internal static void reset()
	{
		_initialized = _loggedIn = false;
		_me = null;
		_photos.Clear();
		_ids = 0;
	}

	public static bool IsInitialized { get { return _initialized; } }
	public static bool IsLoggedIn { get { return _loggedIn; } }

	public static void Init(InitDelegate onInitComplete)
	{
		string path = Environment.GetEnvironmentVariable("FB_GRAPH") ?? Path.Combine(AppContext.BaseDirectory, "stubs", "Facebook", "graph.json");
		_me = null;
		if (File.Exists(path))
		{
			_dir = Path.GetDirectoryName(Path.GetFullPath(path));
			JsonNode graph = JsonNode.Parse(File.ReadAllText(path));
			_me = person(graph["me"]);
			_friends = graph["friends"].AsArray().Select(person).ToList();
			_invitable = graph["invitable"].AsArray().Select(person).ToList();
		}
		Engine.later(() =>
		{
			_initialized = true;
			onInitComplete();
		});
	}

	private static Person person(JsonNode n)
	{
		return new Person { id = (string)n["id"], name = (string)n["name"], picture = (string)n["picture"], score = (int?)n["score"] };
	}

	/// <summary>
	/// Without a graph file there is no network to sign in through.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		Engine.later(() =>
		{
			if (_me == null)
			{
				callback(new FBResult(null, "offline: no connection to sign in"));
				return;
			}
			_loggedIn = true;
			_scopes = scope.Split(',');
			callback(ok(new { is_logged_in = true, user_id = _me.id }));
		});
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		Dictionary<string, object> form = formData == null ? new Dictionary<string, object>() : formData.ToDictionary(p => p.Key, p => (object)p.Value);
		Engine.later(() => callback(answer(query, method, form)));
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, WWWForm formData)
	{
		Engine.later(() => callback(answer(query, method, formData.fields)));
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		string id = "request" + (++_ids);
		Console.WriteLine("FB.AppRequest " + id + " to " + string.Join(",", to ?? new string[0]) + ": " + title + " / " + message);
		Engine.later(() => callback?.Invoke(_loggedIn ? ok(new { request = id, to }) : fail("not logged in")));
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		string id = "post" + (++_ids);
		Console.WriteLine("FB.Feed " + id + ": " + linkName + " / " + linkDescription + " / " + link + " / " + picture);
		Engine.later(() => callback?.Invoke(_loggedIn ? ok(new { id }) : fail("not logged in")));
	}

	private static FBResult ok(object answer)
	{
		return new FBResult(JsonSerializer.Serialize(answer), null);
	}

	private static FBResult fail(string error)
	{
		return new FBResult(null, error);
	}

	private static object user(Person p)
	{
		return new { p.id, p.name, picture = picture(p) };
	}

	private static object picture(Person p)
	{
		return new { data = new { url = new Uri(Path.Combine(_dir, p.picture)).AbsoluteUri } };
	}

	private static FBResult answer(string query, Facebook.HttpMethod method, Dictionary<string, object> form)
	{
		Console.WriteLine("FB.API " + method + " " + query);
		string path = "/" + query.Split('?')[0].TrimStart('/');
		if (!_loggedIn)
			return fail("not logged in");
		if (method == Facebook.HttpMethod.GET)
		{
			if (path == "/me")
				return ok(user(_me));
			if (path == "/me/friends")
				return ok(new { data = _friends.Select(user) });
			if (path == "/me/invitable_friends")
				return ok(new { data = _invitable.Select(user) });
			if (path == "/me/taggable_friends")
				return ok(new { data = _friends.Concat(_invitable).Select(p => new { id = "tag_" + p.id, picture = picture(p) }) });
			if (path == "/me/permissions")
				return ok(new { data = _scopes.Select(s => new { permission = s, status = "granted" }) });
			if (path == "/" + FBSettings.AppId + "/scores")
				return ok(new { data = new[] { _me }.Concat(_friends).Where(p => p.score != null).Select(p => new { score = p.score, user = new { p.id, p.name } }) });
		}
		else if (path == "/me/scores" && form.ContainsKey("score"))
		{
			_me.score = int.Parse((string)form["score"]);
			return ok(new { success = true });
		}
		else if (path == "/me/photos" && form.ContainsKey("image"))
		{
			string id = "photo" + (++_ids);
			_photos[id] = (byte[])form["image"];
			Console.WriteLine("FB photo " + id + " uploaded: \"" + form["message"] + "\", " + _photos[id].Length + " bytes");
			return ok(new { id });
		}
		else if (path.EndsWith("/tags"))
		{
			string photo = path.Substring(1, path.Length - 6);
			if (!_photos.ContainsKey(photo))
				return fail("unknown photo " + photo);
			Console.WriteLine("FB photo " + photo + " tagged: " + form["tags"]);
			return ok(new { success = true });
		}
		return fail("unknown request " + method + " " + path);
	}
}

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST
	}
}

namespace Facebook.MiniJSON
{
	/// <summary>
	/// Hands on to System.Text.Json: objects become Dictionary&lt;string, object&gt;, arrays
	/// List&lt;object&gt;, integers long, other numbers double; text that is no JSON gives null.
	/// </summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return convert(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object convert(JsonElement e)
		{
			long l;
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					return e.EnumerateObject().ToDictionary(p => p.Name, p => convert(p.Value));
				case JsonValueKind.Array:
					return e.EnumerateArray().Select(convert).ToList();
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					return e.TryGetInt64(out l) ? l : (object)e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
