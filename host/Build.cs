using System.Reflection;
using UnityEngine;

// Helpers for the scene builders: the objects a scene file would hold, made in code.
public static class Build
{
	// A child of parent (or a root) at local position x, y, z with scale sx, sy.
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, float sx = 1, float sy = 1)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localScale = new Vector3(sx, sy, 1);
		return go;
	}

	// An object with a Renderer.
	public static GameObject Shown(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, float sx = 1, float sy = 1)
	{
		GameObject go = Obj(name, parent, x, y, z, sx, sy);
		go.AddComponent<Renderer>();
		return go;
	}

	// An object with a Renderer and a unit BoxCollider (sized by its scale).
	public static GameObject Box(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, float sx = 1, float sy = 1)
	{
		GameObject go = Shown(name, parent, x, y, z, sx, sy);
		go.AddComponent<BoxCollider>();
		return go;
	}

	// A shown (or hidden) text at x, y.
	public static TextMesh Caption(string name, GameObject parent, float x, float y, string text = "", bool shown = true)
	{
		GameObject go = Shown(name, parent, x, y);
		go.renderer.enabled = shown;
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	public static AudioClip Clip(string name)
	{
		return (AudioClip)Resources.Load(name);
	}

	public static TextAsset Text(string name)
	{
		return (TextAsset)Resources.Load(name);
	}

	// Sets a field as the inspector would, private [SerializeField] ones too.
	public static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
	}
}
