// Stand-in of the engine's player loop: scenes, prefabs, messages, coroutines and the frame as host/ drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// A running coroutine: its owner, its body and the first frame it may go on.
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int next;
		}

		public static event Action<string> Output;
		public static Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
		public static bool QuitRequested;
		internal static List<GameObject> objects = new List<GameObject>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<Object> doomed = new List<Object>();
		static List<KeyValuePair<string, bool>> loads = new List<KeyValuePair<string, bool>>();
		static List<Routine> routines = new List<Routine>();
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static int hold, frame;
		internal static bool building;

		public static void Emit(string line)
		{
			Output?.Invoke(line);
		}

		public static void Reset()
		{
			// The previous run's objects are torn down as at the player's exit, so static listeners let go.
			KillScene();
			objects.Clear();
			scenes.Clear();
			doomed.Clear();
			loads.Clear();
			routines.Clear();
			ExecutionOrder.Clear();
			hold = 0;
			building = false;
			QuitRequested = false;
			Time.time = 0;
			Input.Clear();
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static GameObject Prefab(Func<GameObject> build)
		{
			bool was = building;
			building = true;
			hold++;
			GameObject go = build();
			hold--;
			building = was;
			return go;
		}

		internal static void Load(string name, bool additive)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			loads.Add(new KeyValuePair<string, bool>(name, additive));
		}

		public static List<GameObject> AllObjects()
		{
			return new List<GameObject>(objects);
		}

		public static void BroadcastAll(string method)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.destroyed && b.gameObject.activeInHierarchy)
				{
					Call(b, method, null);
				}
			}
		}

		public static void Step()
		{
			Input.NextFrame();
			frame++;
			WakeAll();
			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour b in all)
			{
				if (b.awoken && !b.started && Live(b))
				{
					b.started = true;
					MethodInfo m = Method(b.GetType(), "Start", false);
					if (m != null && Invoke(m, b, null) is IEnumerator e)
					{
						StartCoroutine(b, e);
					}
				}
			}
			// Coroutines resume here, before FixedUpdate and Update; Unity resumes coroutines that
			// yielded null after Update.
			foreach (Routine r in routines.ToArray())
			{
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
				{
					routines.Remove(r);
				}
				else if (r.next <= frame && !(r.body.Current is WWW w && !w.isDone))
				{
					Advance(r);
				}
			}
			// Called once per Step here; Unity runs FixedUpdate zero or more times per frame, by
			// its fixed timestep.
			Pass(all, "FixedUpdate");
			Pass(all, "Update");
			// Called once per Step and followed by no LateUpdate pass; Unity calls LateUpdate
			// after Update, and calls OnGUI several times per frame, once per GUI event such as
			// layout and repaint.
			Pass(all, "OnGUI");
			while (doomed.Count > 0 || loads.Count > 0)
			{
				if (doomed.Count > 0)
				{
					Object o = doomed[0];
					doomed.RemoveAt(0);
					Kill(o);
					continue;
				}
				KeyValuePair<string, bool> load = loads[0];
				loads.RemoveAt(0);
				if (!load.Value)
				{
					KillScene();
				}
				Emit("load " + load.Key);
				hold++;
				scenes[load.Key]();
				hold--;
				WakeAll();
			}
			AudioSource.Report();
			TextMesh.Report();
			Time.time += Time.deltaTime;
		}

		static bool Live(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void Pass(List<MonoBehaviour> all, string name)
		{
			foreach (MonoBehaviour b in all)
			{
				MethodInfo m;
				if (b.started && Live(b) && (m = Method(b.GetType(), name, false)) != null)
				{
					Invoke(m, b, null);
				}
			}
		}

		// Every scene component of type T, on active objects and inactive ones.
		internal static IEnumerable<T> Components<T>()
		{
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.components)
				{
					if (c is T t)
					{
						yield return t;
					}
				}
			}
		}

		// Every scene script, by execution order, then creation order.
		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				l.AddRange(go.components.OfType<MonoBehaviour>());
			}
			return l.OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out int o) ? o : 0).ThenBy(b => b.id).ToList();
		}

		// Awake for every active scene script that has not had it, unless a builder runs.
		internal static void WakeAll()
		{
			if (hold > 0)
			{
				return;
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					b.awoken = true;
					Call(b, "Awake", null);
				}
			}
		}

		internal static void Add(GameObject go)
		{
			if (building)
			{
				go.prefab = true;
			}
			else
			{
				objects.Add(go);
			}
		}

		internal static void Destroy(Object o)
		{
			if (o != null && !doomed.Contains(o))
			{
				doomed.Add(o);
			}
		}

		// Every scene object, root by root with its children.
		static void KillScene()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					Kill(go);
				}
			}
		}

		static void Kill(Object o)
		{
			if (o.destroyed)
			{
				return;
			}
			if (o is GameObject go)
			{
				foreach (Transform c in go.transform.children.ToArray())
				{
					Kill(c.gameObject);
				}
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is Transform))
					{
						Kill(c);
					}
				}
				go.transform.Link(null);
				go.transform.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Component c)
			{
				// A Transform is quietly left alone and goes with its GameObject; Unity refuses to
				// destroy one and logs an error.
				if (c is Transform)
				{
					return;
				}
				if (c.awoken)
				{
					Call(c, "OnDestroy", null);
				}
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Advance(r);
		}

		static void Advance(Routine r)
		{
			r.next = frame + 1;
			try
			{
				if (r.body.MoveNext())
				{
					return;
				}
			}
			catch (Exception e)
			{
				Report(e);
			}
			routines.Remove(r);
		}

		// Calls a message on a script; false if it has none.
		internal static bool Call(Component c, string name, object value)
		{
			MethodInfo m = c is MonoBehaviour ? Method(c.GetType(), name, value != null) : null;
			if (m != null)
			{
				Invoke(m, c, value);
			}
			return m != null;
		}

		internal static void Send(IEnumerable<GameObject> targets, string name, object value)
		{
			bool found = false;
			foreach (GameObject go in targets.ToArray())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components.ToArray())
					{
						found |= Call(c, name, value);
					}
				}
			}
			if (!found)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		// The message's method on the most derived type declaring one, any access, 0 or 1 parameter.
		static MethodInfo Method(Type type, string name, bool arg)
		{
			if (methods.TryGetValue((type, name, arg), out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name == name && n <= 1 && (found == null || n == (arg ? 1 : 0)))
					{
						found = m;
					}
				}
			}
			return methods[(type, name, arg)] = found;
		}

		static object Invoke(MethodInfo m, object target, object value)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
		}

		// A script's exception is logged and the frame goes on, as in the engine.
		static void Report(Exception e)
		{
			// Only the first stack-trace line is logged; Unity's console keeps the full trace.
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Trim().Split('\n')[0]);
		}
	}
}
