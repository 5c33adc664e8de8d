// Stand-in for Unity's rendering, sound and animation components as plain state: nothing is
// drawn or heard. Renderer, Material, Texture2D (with a real PNG encoder), TextMesh,
// ParticleSystem, AudioSource, Animation and AnimationClip with its curves.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] private bool _instanced;

		/// <summary>
		/// The first use makes a copy of the shared material that only this renderer uses.
		/// </summary>
		public Material material
		{
			get
			{
				if (!_instanced && sharedMaterial != null)
				{
					sharedMaterial = new Material(sharedMaterial);
					sharedMaterial.name += " (Instance)";
				}
				_instanced = true;
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				_instanced = true;
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		internal float startWidth, endWidth;
		internal Vector3[] positions = new Vector3[2];

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class Material : Object
	{
		public Texture2D mainTexture;
		public Color color = Color.white;
		internal Vector2 textureScale = new Vector2(1, 1);

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
			textureScale = source.textureScale;
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			textureScale = scale;
		}
	}

	public enum TextureFormat
	{
		RGB24,
		ARGB32
	}

	public class Texture2D : Object
	{
		public readonly int width, height;
		private readonly int _channels;
		private byte[] _pixels;

		public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipmap = true)
		{
			this.width = width;
			this.height = height;
			_channels = format == TextureFormat.RGB24 ? 3 : 4;
		}

		/// <summary>
		/// Reads the rendered screen, which stays black because nothing renders here.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			if (_pixels == null)
				_pixels = new byte[width * height * _channels];
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
				for (int x = 0; x < (int)source.width && destX + x < width; x++)
				{
					int i = ((destY + y) * width + destX + x) * _channels;
					Array.Clear(_pixels, i, _channels);
					if (_channels == 4)
						_pixels[i + 3] = 255;
				}
		}

		/// <summary>
		/// Uploads to the graphics card in Unity; there is none here.
		/// </summary>
		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			byte[] pixels = _pixels ?? new byte[width * height * _channels];
			MemoryStream raw = new MemoryStream();
			// Texture rows start at the bottom, PNG rows at the top.
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				raw.Write(pixels, y * width * _channels, width * _channels);
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Fastest, true))
				raw.WriteTo(z);
			byte[] header = new byte[13];
			bigEndian(header, 0, (uint)width);
			bigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = (byte)(_channels == 4 ? 6 : 2);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			chunk(png, "IHDR", header);
			chunk(png, "IDAT", packed.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void bigEndian(byte[] b, int at, uint v)
		{
			for (int i = 0; i < 4; i++)
				b[at + i] = (byte)(v >> (24 - 8 * i));
		}

		private static void chunk(MemoryStream png, string type, byte[] data)
		{
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray(), word = new byte[4];
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			bigEndian(word, 0, (uint)data.Length);
			png.Write(word, 0, 4);
			png.Write(body, 0, body.Length);
			bigEndian(word, 0, crc ^ 0xFFFFFFFF);
			png.Write(word, 0, 4);
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public float startLifetime = 5;
		internal bool playing = true;

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public class AudioSource : Behaviour
	{
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;

		public float length { get { return clip.length; } }
	}

	/// <summary>
	/// Keeps the clips by name and which one plays; clips do not move the bones here.
	/// </summary>
	public class Animation : Behaviour
	{
		[NonSerialized] internal readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[NonSerialized] internal string playing;
		public AnimationClip clip;

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { name = newName, clip = clip };
		}

		public bool Play(string animation)
		{
			if (!states.ContainsKey(animation))
				return false;
			playing = animation;
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void Stop()
		{
			playing = null;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				return states.TryGetValue(name, out state) ? state : null;
			}
		}
	}

	public class AnimationClip : Object
	{
		internal readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();

		/// <summary>
		/// The time of the last key of any curve.
		/// </summary>
		public float length
		{
			get { return curves.Values.Select(c => c.times.Last()).DefaultIfEmpty(0).Max(); }
		}

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves[relativePath + ":" + propertyName] = curve;
		}

		/// <summary>
		/// Flips each rotation key that lies in the other hemisphere from the key before it.
		/// </summary>
		public void EnsureQuaternionContinuity()
		{
			foreach (string path in curves.Keys.Where(k => k.EndsWith(":localRotation.w")).Select(k => k.Substring(0, k.Length - 2)).ToArray())
			{
				AnimationCurve[] q = "xyzw".Select(c => curves[path + "." + c]).ToArray();
				for (int k = 1; k < q[3].values.Length; k++)
					if (q.Sum(c => c.values[k] * c.values[k - 1]) < 0)
						foreach (AnimationCurve c in q)
							c.values[k] = -c.values[k];
			}
		}
	}

	public class AnimationCurve
	{
		internal float[] times, values;

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve { times = new[] { timeStart, timeEnd }, values = new[] { valueStart, valueEnd } };
		}
	}
}
