// Stand-in for UnityEngine.WWW and WWWForm: file URLs are read from disk on the next frame into a
// Texture2D named by the URL; a missing file or any other scheme gives an error.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class WWW
	{
		public readonly string url;
		public bool isDone;
		public string error;
		public Texture2D texture;

		public WWW(string url)
		{
			this.url = url;
			Engine.later(load);
		}

		private void load()
		{
			isDone = true;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsFile)
				error = "unsupported URL: " + url;
			else if (!File.Exists(uri.LocalPath))
				error = "404 Not Found: " + url;
			else
			{
				// A PNG's size stands in its header, big-endian at bytes 16 and 20.
				byte[] data = File.ReadAllBytes(uri.LocalPath);
				int width = data.Length >= 24 ? data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19] : 0;
				int height = data.Length >= 24 ? data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23] : 0;
				texture = new Texture2D(width, height) { name = url };
			}
		}
	}

	public class WWWForm
	{
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			fields[fieldName] = contents;
		}

		public void AddField(string fieldName, string value)
		{
			fields[fieldName] = value;
		}
	}
}
