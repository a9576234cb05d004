// Stand-in for Unity's assets (ProjectBB's stubs): Resources, TextAsset, ScriptableObject, Sprite, AudioClip, PlayerPrefs, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		// TextAsset and AudioClip by request, otherwise by content: a view (prefab), a "$type" asset or a TextAsset.
		public static Object Load(string path, Type type)
		{
			string kind = type == typeof(TextAsset) || type == typeof(AudioClip) ? type.Name : "";
			if (cache.TryGetValue(kind + ":" + path, out var o))
				return Pick(o, type);
			string file = Path.Combine(Engine.ResourcesRoot, path + ".json");
			if (!File.Exists(file))
				file = Path.ChangeExtension(file, ".txt");
			if (!File.Exists(file))
				return null;
			string text = File.ReadAllText(file), name = Path.GetFileName(path);
			if (kind == nameof(AudioClip))
				o = new AudioClip { name = name, length = JsonDocument.Parse(text).RootElement.GetProperty("length").GetSingle() };
			else if (kind == "" && file.EndsWith(".json") && JsonDocument.Parse(text).RootElement is var root && root.ValueKind == JsonValueKind.Object)
			{
				if (root.TryGetProperty("$type", out var t))
				{
					var so = ScriptableObject.CreateInstance(Views.FindType(t.GetString()));
					Views.Fill(so, root, null);
					so.name = name;
					o = so;
				}
				else if (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _))
					o = Views.Build(text, file, true);
			}
			o ??= new TextAsset { text = text, name = name };
			cache[kind + ":" + path] = o;
			return Pick(o, type);
		}

		static Object Pick(Object o, Type type) => typeof(Component).IsAssignableFrom(type) && o is GameObject go ? go.GetComponent(type) : o;
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}

	public sealed class Sprite : Object
	{
		/// <summary>
		/// Every sprite gets this fixed 100 by 100 rect, a pivot of (50, 50) and 100 pixels per
		/// unit. Unity takes these from the imported texture and its settings.
		/// </summary>
		public Rect rect { get; internal set; } = new Rect(0f, 0f, 100f, 100f);
		public Vector2 pivot { get; internal set; } = new Vector2(50f, 50f);
		public float pixelsPerUnit => 100f;
	}

	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> cache;

		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, string> Prefs => cache ??= System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();

		public static bool HasKey(string key) => Prefs.ContainsKey(key);

		/// <summary>
		/// Values are all kept as strings, so GetInt also reads a number saved with SetString.
		/// Unity's typed store would give defaultValue in that case.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;

		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) ? v : defaultValue;

		public static void SetInt(string key, int value) => SetString(key, value.ToString());

		public static void SetString(string key, string value)
		{
			// Each set rewrites the whole file at once, while Unity keeps changes in memory until
			// PlayerPrefs.Save or quitting.
			Prefs[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(cache));
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			var o = Views.New(typeof(T));
			Views.Fill(o, JsonDocument.Parse(json).RootElement, null);
			return (T)o;
		}

		public static string ToJson(object obj, bool prettyPrint = false)
		{
			var stream = new MemoryStream();
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w, obj);
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			switch (v)
			{
				case null:
					w.WriteNullValue();
					break;
				case string s:
					w.WriteStringValue(s);
					break;
				case bool b:
					w.WriteBooleanValue(b);
					break;
				case Enum e:
					w.WriteNumberValue(Convert.ToInt64(e));
					break;
				case float f:
					w.WriteNumberValue(f);
					break;
				case double d:
					w.WriteNumberValue(d);
					break;
				case IConvertible n:
					w.WriteNumberValue(n.ToInt64(null));
					break;
				case Object o:
					w.WriteStartObject();
					w.WriteNumber("instanceID", o.GetInstanceID());
					w.WriteEndObject();
					break;
				case System.Collections.IEnumerable list:
					w.WriteStartArray();
					foreach (var x in list)
						Write(w, x);
					w.WriteEndArray();
					break;
				default:
					w.WriteStartObject();
					foreach (var f in Views.Fields(v.GetType()))
					{
						w.WritePropertyName(f.Name);
						Write(w, f.GetValue(v));
					}
					w.WriteEndObject();
					break;
			}
		}
	}
}
