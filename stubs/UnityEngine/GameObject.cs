// Stand-in of the engine's GameObject: a named, tagged, layered holder of components in a hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool self = true, prefab;
		Transform own;
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept; Unity rejects layers outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			own = (Transform)Attach(new Transform());
			Engine.Add(this);
		}

		public Transform transform
		{
			get { return own; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set
			{
				self = value;
				Engine.WakeAll();
			}
		}

		public bool activeInHierarchy
		{
			get { return self && (own.parent == null || own.parent.gameObject.activeInHierarchy); }
		}

		public void SetActiveRecursively(bool state)
		{
			self = state;
			foreach (Transform child in own.children)
			{
				child.gameObject.SetActiveRecursively(state);
			}
			Engine.WakeAll();
		}

		internal Component Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
			Engine.WakeAll();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
		}

		// Self first, then the active children depth first.
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found)
		{
			if (activeInHierarchy)
			{
				found.AddRange(GetComponents<T>());
				foreach (Transform child in own.children)
				{
					child.gameObject.Collect(found);
				}
			}
		}

		// "a/b": an active b whose parent is a, at any depth; "/a/b": a is a root.
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			foreach (GameObject go in Engine.objects)
			{
				if (go.activeInHierarchy && Matches(go.own, parts, parts.Length - 1))
				{
					return go;
				}
			}
			return null;
		}

		static bool Matches(Transform t, string[] parts, int i)
		{
			if (i == 0 && parts[0] == "" && parts.Length > 1)
			{
				return t == null;
			}
			if (t == null || t.name != parts[i])
			{
				return false;
			}
			return i == 0 || Matches(t.parent, parts, i - 1);
		}

		public static GameObject FindWithTag(string tag)
		{
			// Any tag string is accepted, and an unknown one gives null; Unity throws when the tag
			// is not defined.
			return Engine.objects.Find(go => go.activeInHierarchy && go.tag == tag);
		}
	}
}
