// Part of the engine stand-in (UnityEngine): Resources.Load reads the project's Resources/<path>.<ext>.
// .png/.jpg -> Texture2D (blank, size from the file's header) or Sprite; .wav/.ogg/.mp3 -> silent AudioClip of the file's length;
// .txt/.json/.xml/.csv/.bytes -> TextAsset; .prefab -> a GameObject template (lines "tag T", "layer N", "component TypeName", "child Name",
// "position X Y Z", "set Field Value" (a number field of the last component), "link Field ChildName" (a Transform field));
// .mat -> Material; .guiskin -> GUISkin; .ttf/.otf -> Font. No file: null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] images = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };
		static readonly string[] sounds = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };
		static readonly string[] texts = { ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".htm", ".yaml" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string basePath = Path.Combine(StandIn.ResourcesRoot, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(basePath);
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(basePath);
			foreach (string file in Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem).OrderBy(f => f, StringComparer.Ordinal))
			{
				Object asset = LoadFile(file, systemTypeInstance ?? typeof(Object));
				if (asset != null) return asset;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string full = Path.Combine(StandIn.ResourcesRoot, path.Replace('\\', '/'));
			var found = new List<Object>();
			if (Directory.Exists(full))
			{
				foreach (string file in Directory.GetFiles(full).OrderBy(f => f, StringComparer.Ordinal))
				{
					Object asset = LoadFile(file, systemTypeInstance);
					if (asset != null) found.Add(asset);
				}
			}
			else
			{
				Object single = Load(path, systemTypeInstance);
				if (single != null) found.Add(single);
			}
			return found.ToArray();
		}

		/// <summary>
		/// The body is empty here, so the asset stays loaded and cached. Unity frees it from memory
		/// and reloads it from disk when it is next needed.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		/// <summary>Forgets the loaded assets (a new player process loads them afresh, unchanged by a former run).</summary>
		internal static void Forget() { cache.Clear(); }

		static Object LoadFile(string file, Type wanted)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			Type made = images.Contains(ext) ? (wanted == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D))
				: sounds.Contains(ext) ? typeof(AudioClip)
				: texts.Contains(ext) ? typeof(TextAsset)
				: ext == ".prefab" ? typeof(GameObject)
				: ext == ".mat" ? typeof(Material)
				: ext == ".guiskin" ? typeof(GUISkin)
				: ext == ".ttf" || ext == ".otf" ? typeof(Font)
				: null;
			if (made == null || !wanted.IsAssignableFrom(made)) return null;
			string key = file + "|" + made.Name;
			if (cache.TryGetValue(key, out Object cached) && cached) return cached;
			Object asset;
			// The contents of .mat, .guiskin and font files are not read. What is made is a
			// Material on the Standard shader, a default GUISkin or a new Font built from the name
			// alone, where Unity would load each asset as saved.
			if (made == typeof(Texture2D)) asset = MakeTexture(file);
			else if (made == typeof(Sprite))
			{
				// Any image yields a Sprite when a Sprite is asked for, covering the whole texture
				// with its pivot at the centre. Unity gives a Sprite only for textures imported as
				// sprites.
				Texture2D tex = (Texture2D)LoadFile(file, typeof(Texture2D));
				asset = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			}
			else if (made == typeof(AudioClip)) asset = AudioClip.Create(name, SoundSamples(file), 1, 44100, false);
			else if (made == typeof(TextAsset)) asset = new TextAsset(File.ReadAllBytes(file));
			else if (made == typeof(GameObject)) asset = MakePrefab(file, name);
			else if (made == typeof(Material)) asset = new Material(Shader.Find("Standard"));
			else if (made == typeof(GUISkin)) asset = ScriptableObject.CreateInstance<GUISkin>();
			else asset = new Font(name);
			asset.name = name;
			cache[key] = asset;
			return asset;
		}

		static Texture2D MakeTexture(string file)
		{
			int width = 1, height = 1;
			byte[] b = File.ReadAllBytes(file);
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P')
			{
				width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
			}
			else if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				for (int i = 2; i + 8 < b.Length; )
				{
					if (b[i] != 0xFF) { i++; continue; }
					byte marker = b[i + 1];
					int len = (b[i + 2] << 8) | b[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3) { height = (b[i + 5] << 8) | b[i + 6]; width = (b[i + 7] << 8) | b[i + 8]; break; }
					i += 2 + len;
				}
			}
			return new Texture2D(Math.Max(width, 1), Math.Max(height, 1));
		}

		/// <summary>Samples at 44.1 kHz for the file's length: a WAV's from its header, others one second.</summary>
		static int SoundSamples(string file)
		{
			byte[] b = File.ReadAllBytes(file);
			if (b.Length >= 44 && b[0] == 'R' && b[8] == 'W')
			{
				int byteRate = BitConverter.ToInt32(b, 28);
				for (int i = 12; i + 8 <= b.Length; )
				{
					string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
					int size = BitConverter.ToInt32(b, i + 4);
					if (id == "data") return Math.Max(1, (int)(44100L * size / Math.Max(byteRate, 1)));
					i += 8 + size;
				}
			}
			return 44100;
		}

		static GameObject MakePrefab(string file, string name)
		{
			var root = new GameObject(name, true);
			GameObject current = root;
			Component last = null;
			var links = new List<Action>();
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				int space = line.IndexOf(' ');
				if (line.Length == 0 || line.StartsWith("#") || space < 0) continue;
				string word = line.Substring(0, space), value = line.Substring(space + 1).Trim();
				if (word == "tag") current.tag = value;
				else if (word == "layer") current.layer = int.Parse(value);
				else if (word == "child") { current = new GameObject(value, true); current.transform.SetParent(root.transform, false); }
				else if (word == "component")
				{
					Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(value)).FirstOrDefault(x => x != null);
					if (t == null) { Debug.LogError("Prefab " + name + ": no component type " + value); continue; }
					last = current.AddComponent(t);
				}
				else if (word == "position")
				{
					float[] v = value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
					current.transform.localPosition = new Vector3(v[0], v[1], v[2]);
				}
				else if (word == "set" || word == "link")
				{
					string[] fv = value.Split(' ', 2);
					Component target = last;
					System.Reflection.FieldInfo f = target.GetType().GetField(fv[0]);
					links.Add(() => f.SetValue(target, word == "link" ? root.transform.Find(fv[1])
						: Convert.ChangeType(fv[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture)));
				}
			}
			foreach (Action link in links) link();
			return root;
		}
	}
}
