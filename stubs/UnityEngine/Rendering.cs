// Stand-in of the engine's rendering: only the state scripts set (materials, text, labels, gizmos); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material shared;
		[System.NonSerialized] bool own;

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; own = false; }
		}

		// The first access gives this renderer its own copy, as the engine does.
		public Material material
		{
			get
			{
				if (!own)
				{
					shared = shared == null ? new Material() : new Material(shared);
					own = true;
				}
				return shared;
			}
		}

		public Bounds bounds
		{
			// Size is the absolute lossy scale, as for a unit cube, with rotation ignored; Unity
			// derives bounds from the mesh.
			get { Vector3 s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))); }
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1f, 1f);
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material() { }

		public Material(Material m)
		{
			name = m.name;
			color = m.color;
			mainTexture = m.mainTexture;
			mainTextureOffset = m.mainTextureOffset;
			mainTextureScale = m.mainTextureScale;
			floats = new Dictionary<string, float>(m.floats);
		}

		public void SetFloat(string property, float value) { floats[property] = value; }
		/// <summary>
		/// _Color and _MainTex always count as present here, whatever the shader; in Unity the
		/// answer depends on the shader.
		/// </summary>
		public bool HasProperty(string property) { return property == "_Color" || property == "_MainTex" || floats.ContainsKey(property); }
		/// <summary>
		/// The property name is ignored and the main texture's offset or scale is set; Unity sets
		/// the named property.
		/// </summary>
		public void SetTextureOffset(string property, Vector2 offset) { mainTextureOffset = offset; }
		public void SetTextureScale(string property, Vector2 scale) { mainTextureScale = scale; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Font : Object
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
		[System.NonSerialized] string reported = "";
		public float characterSize = 1f;

		// At the end of a frame: each text as the screen now shows it (its object active, its renderer on), when that changed.
		internal static void Report()
		{
			foreach (TextMesh t in Engine.Components<TextMesh>())
			{
				Renderer r = t.renderer;
				string shown = t.gameObject.activeInHierarchy && r != null && r.enabled ? t.text : "";
				if (shown != t.reported)
				{
					t.reported = shown;
					Engine.Emit("text " + t.name + ": " + shown);
				}
			}
		}
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
		public bool wordWrap;
	}

	public static class GUI
	{
		static string last;
		static float lastTime;

		// Reported when the label first shows or changes, not again every frame it stays.
		public static void Label(Rect position, string text, GUIStyle style)
		{
			float d = Time.time - lastTime;
			if (text != last || d < 0f || d > 0.03f)
			{
				Engine.Emit("gui " + text);
			}
			last = text;
			lastTime = Time.time;
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static List<string> Drawn = new List<string>();

		public static void DrawLine(Vector3 from, Vector3 to) { Drawn.Add("line " + from + " " + to + " " + color); }
		public static void DrawCube(Vector3 center, Vector3 size) { Drawn.Add("cube " + center + " " + size + " " + color); }
		public static void DrawIcon(Vector3 center, string name) { Drawn.Add("icon " + center + " " + name); }
	}
}
