// Stand-in of the engine's base object: name, null when destroyed, Destroy, Instantiate and lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
	public class Object
	{
		static int count;
		internal int id = ++count;
		internal bool destroyed;
		string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool Dead(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !Dead(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.activeInHierarchy)
				{
					found.AddRange(go.components.FindAll(type.IsInstanceOfType));
				}
			}
			Array a = Array.CreateInstance(type, found.Count);
			Array.Copy(found.ToArray(), a, found.Count);
			return (Object[])a;
		}

		// Clones the object's GameObject with children and components; references inside it point to the clone.
		public static Object Instantiate(Object original)
		{
			// Only GameObjects and components can be cloned, and any other Object fails this cast;
			// Unity's Instantiate also copies other objects, such as materials.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = Clone(source, null, map);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = source.transform.position;
			foreach (KeyValuePair<Object, Object> p in map)
			{
				if (p.Key is Component c && !(c is Transform))
				{
					Fill(c, p.Value, map);
				}
			}
			Engine.WakeAll();
			return map[original];
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.self = source.self;
			Transform t = go.transform, o = source.transform;
			t.localPosition = o.localPosition;
			t.localScale = o.localScale;
			t.rotation = o.rotation;
			t.Link(parent);
			map[source] = go;
			map[o] = t;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				}
			}
			foreach (Transform child in o.children)
			{
				Clone(child.gameObject, t, map);
			}
			return go;
		}

		// Engine components get every field; scripts their public and [SerializeField] ones of kept types.
		static void Fill(Component from, object to, Dictionary<Object, Object> map)
		{
			bool engine = from.GetType().Namespace == "UnityEngine";
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && (engine || t.Namespace == "UnityEngine" || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Kept(f.FieldType)))
					{
						f.SetValue(to, Copy(f.GetValue(from), map));
					}
				}
			}
		}

		static bool Kept(Type t)
		{
			// Arrays of arrays and lists of lists count as kept here; Unity serializes no such
			// nested containers.
			if (t.IsArray)
			{
				return Kept(t.GetElementType());
			}
			if (t.IsGenericType && !t.IsValueType)
			{
				return t.GetGenericTypeDefinition() == typeof(List<>) && Kept(t.GetGenericArguments()[0]);
			}
			// Any struct counts, while Unity needs [Serializable] on a custom struct.
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Deep(t);
		}

		// A [Serializable] class of the game's own, copied by value.
		static bool Deep(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o)
			{
				return map.TryGetValue(o, out Object c) ? c : o;
			}
			if (v is Array a && a.Rank == 1)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++)
				{
					n.SetValue(Copy(a.GetValue(i), map), i);
				}
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l)
				{
					n.Add(Copy(e, map));
				}
				return n;
			}
			if (v == null || !Deep(v.GetType()))
			{
				return v;
			}
			object d = Activator.CreateInstance(v.GetType(), true);
			// Every field of a nested class is copied, private or not; Unity copies only the
			// fields it serializes.
			foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				f.SetValue(d, Copy(f.GetValue(v), map));
			}
			return d;
		}
	}
}
