// Stand-in of the engine's Component, Behaviour, MonoBehaviour and Transform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, started;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public void SendMessage(string methodName, object value = null)
		{
			Engine.Send(new[] { owner }, methodName, value);
		}

		public void SendMessageUpwards(string methodName, object value = null)
		{
			List<GameObject> up = new List<GameObject>();
			for (Transform t = transform; t != null; t = t.parent)
			{
				up.Add(t.gameObject);
			}
			Engine.Send(up, methodName, value);
		}

		public void BroadcastMessage(string methodName, object value = null)
		{
			List<GameObject> down = new List<GameObject>();
			foreach (Transform t in owner.GetComponentsInChildren<Transform>())
			{
				down.Add(t.gameObject);
			}
			Engine.Send(down, methodName, value);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Returns nothing, where Unity returns a Coroutine handle.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform up;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		/// <summary>
		/// A plain value that moves no child and feeds no position; in Unity, rotating a parent
		/// turns its children with it.
		/// </summary>
		public Quaternion rotation;

		/// <summary>
		/// Combines only the parent's position and scale; Unity also applies the parent's rotation.
		/// </summary>
		public Vector3 position
		{
			get { return up == null ? localPosition : up.position + Mul(up.lossyScale, localPosition); }
			set { localPosition = up == null ? value : Div(value - up.position, up.lossyScale); }
		}

		public Vector3 lossyScale
		{
			get { return up == null ? localScale : Mul(up.lossyScale, localScale); }
		}

		// Setting it keeps the world position and scale; a move out of an inactive parent wakes.
		public Transform parent
		{
			get { return up; }
			set
			{
				Vector3 p = position, s = lossyScale;
				bool was = gameObject.activeInHierarchy;
				Link(value);
				localScale = value == null ? s : Div(s, value.lossyScale);
				position = p;
				if (!was && gameObject.activeInHierarchy)
				{
					Engine.WakeAll();
				}
			}
		}

		internal void Link(Transform p)
		{
			if (up != null)
			{
				up.children.Remove(this);
			}
			up = p;
			if (p != null)
			{
				p.children.Add(this);
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		/// <summary>
		/// Always moves along world axes; Unity's default Space.Self turns the translation by the
		/// object's rotation first.
		/// </summary>
		public void Translate(Vector3 translation)
		{
			position += translation;
		}

		// Children (inactive ones too) by path; a leading "/" starts at the root.
		public Transform Find(string path)
		{
			string[] parts = path.Split('/');
			Transform t = this;
			int i = 0;
			if (parts[0] == "" && parts.Length > 1)
			{
				while (t.up != null)
				{
					t = t.up;
				}
				if (t.name != parts[1])
				{
					return null;
				}
				i = 2;
			}
			for (; i < parts.Length && t != null; i++)
			{
				t = parts[i] == "" ? null : t.children.Find(c => c.name == parts[i]);
			}
			return t;
		}

		static Vector3 Mul(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}
}
