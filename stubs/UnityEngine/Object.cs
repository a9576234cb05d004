// Stand-in for Unity's UnityEngine.Object (ProjectBB's stubs): Unity null, instance ids, Instantiate/Destroy/Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		string objectName;

		public virtual string name { get => objectName; set => objectName = value; }

		public int GetInstanceID() => id;

		static bool Alive(Object o) => o is not null && !o.destroyed;

		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => Alive(o);

		public override bool Equals(object o) => (o == null || o is Object) && this == (Object)o;

		public override int GetHashCode() => id;

		/// <summary>
		/// Returns the bare name; Unity's gives the name followed by the type in parentheses.
		/// </summary>
		public override string ToString() => name;

		internal Object Copy()
		{
			var o = (Object)MemberwiseClone();
			o.id = ++lastId;
			return o;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

		public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object obj)
		{
			if (obj is Component c)
				obj = c.gameObject;
			if (obj is GameObject go)
				go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(Type type) => Engine.Find(type, false).FirstOrDefault();

		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => Engine.Find(typeof(T), includeInactive).Cast<T>().ToArray();
	}
}
