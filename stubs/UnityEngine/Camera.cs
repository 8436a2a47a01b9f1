// Stand-in of the engine's camera: orthographic, looking along +z, screen (0,0) at the bottom left.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int cullingMask = -1;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (go.activeInHierarchy && go.tag == "MainCamera")
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
						{
							return c;
						}
					}
				}
				return null;
			}
		}

		public float aspect { get { return Screen.width / (float)Screen.height; } }
		/// <summary>
		/// Always the full screen, ignoring Unity's viewport rect.
		/// </summary>
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

		/// <summary>
		/// Always orthographic and ignores rotation, unlike Unity, which uses the camera's
		/// projection and rotation.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
				c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width,
				((p.y - c.y) / orthographicSize + 1f) / 2f * Screen.height, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward);
		}
	}
}
