// The view loader of ProjectBB's Unity stand-in: JSON views to GameObject trees, JSON values to fields, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
	internal sealed class Views
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		internal static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		readonly List<(Component, JsonElement)> pending = new List<(Component, JsonElement)>();
		string file;
		GameObject root;

		// Short names from UnityEngine(.UI/.EventSystems), full names from any assembly (the game's: ProjectBB).
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out var t))
				return t;
			var stubs = typeof(Object).Assembly;
			t = new[] { "UnityEngine.", "UnityEngine.UI.", "UnityEngine.EventSystems.", "" }.Select(ns => stubs.GetType(ns + name)).FirstOrDefault(x => x != null)
				?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
				?? Assembly.Load("ProjectBB").GetType(name);
			return types[name] = t ?? throw new TypeLoadException("Unknown type " + name);
		}

		// A view: the root (an inactive template when it is a prefab) built, then its components' values set, then woken.
		internal static GameObject Build(string json, string file, bool template)
		{
			var v = new Views { file = file };
			v.Node(JsonDocument.Parse(json).RootElement, null);
			foreach (var (c, values) in v.pending)
				foreach (var p in values.EnumerateObject())
					Set(c, p.Name, p.Value, v);
			if (!template)
			{
				v.root.template = false;
				if (v.root.activeInHierarchy)
					Engine.ActiveChanged(v.root, true);
			}
			return v.root;
		}

		GameObject Node(JsonElement e, Transform parent)
		{
			var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject");
			var t = go.transform;
			if (parent is null)
				(root = go).template = true;
			else
				t.SetParent(parent, false);
			foreach (var p in e.EnumerateObject())
			{
				var x = p.Value;
				switch (p.Name)
				{
					case "name":
					case "children":
						break;
					case "tag":
						go.tag = x.GetString();
						break;
					case "layer":
						go.layer = x.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(x.GetString()) : x.GetInt32();
						break;
					case "active":
						go.active = x.GetBoolean();
						break;
					case "position":
						t.position = (Vector3)Convert(x, typeof(Vector3), this);
						break;
					case "localPosition":
						t.localPosition = (Vector3)Convert(x, typeof(Vector3), this);
						break;
					case "localScale":
						t.localScale = (Vector3)Convert(x, typeof(Vector3), this);
						break;
					case "localEulerAngles":
						t.localEulerAngles = (Vector3)Convert(x, typeof(Vector3), this);
						break;
					case "sizeDelta":
						((RectTransform)t).sizeDelta = (Vector2)Convert(x, typeof(Vector2), this);
						break;
					case "components":
						foreach (var c in x.EnumerateObject())
						{
							var type = FindType(c.Name);
							pending.Add((go.GetComponent(type) ?? go.AddComponent(type), c.Value));
						}
						break;
					default:
						throw new InvalidDataException($"{file}: unknown key {p.Name}");
				}
			}
			if (e.TryGetProperty("children", out var children))
				foreach (var c in children.EnumerateArray())
					Node(c, t);
			return go;
		}

		// "Path#Type" is that component (made when missing) on the object at Path below the root; "Path" is the object.
		Object Resolve(string s, Type want)
		{
			int i = s.IndexOf('#');
			var t = root.transform;
			if (i != 0 && s != "")
				foreach (var part in (i < 0 ? s : s.Substring(0, i)).Split('/'))
				{
					var next = t.Find(part);
					if (next is null)
					{
						next = new GameObject(part).transform;
						next.SetParent(t, false);
					}
					t = next;
				}
			var type = i >= 0 ? FindType(s.Substring(i + 1)) : typeof(Component).IsAssignableFrom(want) ? want : null;
			if (type == null || type == typeof(Transform))
				return type == null ? t.gameObject : t;
			return t.gameObject.GetComponent(type) ?? t.gameObject.AddComponent(type);
		}

		// Sets a field or property: any member for views, public or [SerializeField] fields for JsonUtility and assets.
		static void Set(object target, string key, JsonElement value, Views v)
		{
			Type type = null;
			Func<object, object> get = null;
			Action<object, object> set = null;
			var f = v == null ? Fields(target.GetType()).FirstOrDefault(x => x.Name == key) : null;
			for (var t = target.GetType(); v != null && t != null && type == null; t = t.BaseType)
			{
				f = t.GetField(key, Flags);
				var p = f == null ? t.GetProperty(key, Flags) : null;
				if (p != null)
					(type, get, set) = (p.PropertyType, p.GetValue, p.CanWrite ? p.SetValue : null);
				else if (f != null)
					break;
			}
			if (f != null)
				(type, get, set) = (f.FieldType, f.GetValue, f.SetValue);
			if (type == null)
			{
				if (v == null)
					return;
				throw new InvalidDataException($"{v.file}: {target.GetType().Name} has no member {key}");
			}
			if (typeof(UnityEventBase).IsAssignableFrom(type) && v != null)
			{
				var ev = (UnityEventBase)get(target);
				if (ev == null)
					set(target, ev = (UnityEventBase)Activator.CreateInstance(type, true));
				foreach (var call in value.EnumerateArray().Select(x => x.GetString()))
				{
					int i = call.LastIndexOf(':');
					ev.persistent.Add((v.Resolve(call.Substring(0, i), typeof(GameObject)), call.Substring(i + 1)));
				}
			}
			else if (set == null)
				throw new InvalidDataException($"{v?.file}: {target.GetType().Name}.{key} is read-only");
			else
				set(target, Convert(value, type, v));
		}

		internal static void Fill(object target, JsonElement e, Views v)
		{
			foreach (var p in e.EnumerateObject())
				if (p.Name != "$type")
					Set(target, p.Name, p.Value, v);
		}

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new Stack<Type>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				chain.Push(t);
			return chain.SelectMany(t => t.GetFields(Flags)).Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))));
		}

		static float[] Floats(JsonElement e, string[] names, params float[] values)
		{
			for (int i = 0; i < names.Length; i++)
				if (e.ValueKind == JsonValueKind.Array ? i < e.GetArrayLength() : e.TryGetProperty(names[i], out _))
					values[i] = (e.ValueKind == JsonValueKind.Array ? e[i] : e.GetProperty(names[i])).GetSingle();
			return values;
		}

		static readonly string[] xyzw = { "x", "y", "z", "w" }, rgba = { "r", "g", "b", "a" }, rect = { "x", "y", "width", "height" };

		// One JSON value to a value of type t, for views (v set) and for JsonUtility/assets (v null).
		internal static object Convert(JsonElement e, Type t, Views v)
		{
			if (e.ValueKind == JsonValueKind.Null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string))
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t == typeof(bool))
				return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
			if (t.IsPrimitive)
				return System.Convert.ChangeType(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector2Int))
			{
				var f = Floats(e, xyzw, 0f, 0f, 0f);
				return t == typeof(Vector2) ? new Vector2(f[0], f[1]) : t == typeof(Vector3) ? (object)new Vector3(f[0], f[1], f[2]) : new Vector2Int((int)f[0], (int)f[1]);
			}
			if (t == typeof(Color))
			{
				var f = Floats(e, rgba, 0f, 0f, 0f, 1f);
				return new Color(f[0], f[1], f[2], f[3]);
			}
			if (t == typeof(Rect))
			{
				var f = Floats(e, rect, 0f, 0f, 0f, 0f);
				return new Rect(f[0], f[1], f[2], f[3]);
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (e.ValueKind == JsonValueKind.Object)
					return Placeholder(t, e.GetProperty("name").GetString(), Floats(e, new[] { "width", "height" }, 100f, 100f));
				string s = e.GetString();
				if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
					return v?.Resolve(s, t);
				return Placeholder(t, s.TrimStart('@'), 100f, 100f);
			}
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
				foreach (var x in e.EnumerateArray())
					list.Add(Convert(x, item, v));
				if (!t.IsArray)
					return list;
				var a = Array.CreateInstance(item, list.Count);
				list.CopyTo(a, 0);
				return a;
			}
			var o = New(t);
			Fill(o, e, v);
			return o;
		}

		// As Unity's serializer: the parameterless constructor when there is one, else a blank object.
		internal static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
			? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

		// A blank stand-in asset (art, sound) of that name, one per type and name.
		static Object Placeholder(Type t, string name, params float[] size)
		{
			if (t == typeof(Object))
				t = typeof(Sprite);
			if (!placeholders.TryGetValue((t, name), out var o))
			{
				o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
				o.name = name;
				if (o is Sprite s)
				{
					s.rect = new Rect(0f, 0f, size[0], size[1]);
					s.pivot = new Vector2(size[0] / 2f, size[1] / 2f);
				}
				placeholders[(t, name)] = o;
			}
			return o;
		}
	}

	// Instantiate: a deep copy of a GameObject tree; references inside the tree go to the copies, others are kept.
	internal static class Cloner
	{
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Clone(Object original)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is not GameObject && original is not Component)
				return original.Copy();
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = Copy(src, map, null);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = src.transform.position;
			copy.transform.localRotation = src.transform.rotation;
			foreach (var pair in map.Where(p => p.Key is Component).ToArray())
				CopyFields(pair.Key, pair.Value, map);
			copy.template = false;
			if (copy.activeInHierarchy)
				Engine.ActiveChanged(copy, true);
			return (Object)map[original];
		}

		static GameObject Copy(GameObject src, Dictionary<object, object> map, Transform parent)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active, template = parent is null };
			var t = go.transform;
			t.SetParent(parent, false);
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = t;
			foreach (var c in src.components.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (var child in src.transform.children)
				Copy(child.gameObject, map, t);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			// Every instance field not marked [NonSerialized] is copied, including private fields
			// without [SerializeField] and readonly fields. Unity's Instantiate copies only
			// serialized fields, so on a Unity clone such fields keep whatever the new object's
			// own initializers give them.
			for (var t = from.GetType(); t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Transform) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)))
						f.SetValue(to, Value(f.GetValue(from), map));
		}

		static object Value(object v, Dictionary<object, object> map)
		{
			if (v is null || v is string || v is Delegate || v is Type || v.GetType().IsValueType)
				return v;
			// The map hands back the same copy for each later reference to an object already
			// copied, so objects shared inside the data stay shared in the clone. Unity's
			// serializer writes plain objects inline, outside [SerializeReference], so there each
			// reference gets its own copy.
			if (map.TryGetValue(v, out var done) || v is Object)
				return done ?? v;
			var t = v.GetType();
			object c;
			if (v is UnityEventBase ev)
			{
				var e = (UnityEventBase)Activator.CreateInstance(t, true);
				e.persistent = ev.persistent.Select(p => ((Object)Value(p.target, map), p.method)).ToList();
				c = e;
			}
			else if (v is Array a)
			{
				var b = (Array)a.Clone();
				for (int i = 0; i < b.Length; i++)
					b.SetValue(Value(a.GetValue(i), map), i);
				c = b;
			}
			else if (v is IList list && t.IsGenericType)
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in list)
					l.Add(Value(x, map));
				c = l;
			}
			else if (v is IDictionary dict && t.IsGenericType)
			{
				// Dictionary contents are carried into the clone entry by entry, unlike Unity,
				// which does not serialize dictionary fields and so does not copy them on
				// Instantiate.
				var d = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry x in dict)
					d[x.Key] = Value(x.Value, map);
				c = d;
			}
			else if (t.Assembly != typeof(object).Assembly)
			{
				// Objects of any class outside the core library are copied field by field here,
				// whether or not the class is marked [Serializable]. Unity copies only
				// [Serializable] classes this way.
				c = memberwise.Invoke(v, null);
				map[v] = c;
				CopyFields(v, c, map);
			}
			else
				c = v;
			return map[v] = c;
		}
	}
}
