// Stand-in for UnityEngine.Camera: a perspective or orthographic view from its transform, answering point
// conversions between world, viewport and screen space (Screen size and rect). Nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> s_Cameras = new List<Camera>();

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public int eventMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public bool hdr;
		public bool useOcclusionCulling = true;
		public float[] layerCullDistances = new float[32];
		public DepthTextureMode depthTextureMode;
		float m_Aspect = -1f;

		/// <summary>
		/// A plain settable field here, where Unity's is read-only and set only while a camera is
		/// rendering.
		/// </summary>
		public static Camera current;

		public Camera()
		{
			s_Cameras.Add(this);
		}

		static List<Camera> Live()
		{
			List<Camera> live = new List<Camera>();
			for (int i = s_Cameras.Count - 1; i >= 0; i--)
			{
				Camera c = s_Cameras[i];
				if (c.m_Destroyed)
				{
					s_Cameras.RemoveAt(i);
					continue;
				}
				if (c.m_Enabled && (object)c.m_GameObject != null && c.m_GameObject.m_Live)
					live.Add(c);
			}
			live.Reverse();
			return live;
		}

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Live())
					if (c.m_GameObject.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		// Unity 3 names.
		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		public float aspect
		{
			get
			{
				if (m_Aspect > 0f)
					return m_Aspect;
				float h = pixelHeight;
				return h > 0f ? pixelWidth / h : 1f;
			}
			set { m_Aspect = value; }
		}

		/// <summary>
		/// Always zero here, where Unity gives the camera's world-space velocity from its movement.
		/// </summary>
		public Vector3 velocity { get { return Vector3.zero; } }

		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Transform t = transform;
				Matrix4x4 flip = Matrix4x4.Scale(new Vector3(1f, 1f, -1f));
				return flip * Matrix4x4.TRS(t.position, t.rotation, Vector3.one).inverse;
			}
		}

		// Half extents of the view at distance 1 (perspective) or absolute (orthographic).
		void HalfSize(out float halfW, out float halfH)
		{
			if (orthographic)
			{
				halfH = orthographicSize;
			}
			else
			{
				halfH = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			}
			halfW = halfH * aspect;
		}

		/// <summary>x, y in 0..1 across the camera's rect, z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float halfW, halfH;
			HalfSize(out halfW, out halfH);
			float sx = local.x, sy = local.y;
			if (!orthographic)
			{
				float z = Mathf.Abs(local.z) > 1e-6f ? local.z : 1e-6f;
				sx /= z;
				sy /= z;
			}
			return new Vector3(0.5f + 0.5f * sx / halfW, 0.5f + 0.5f * sy / halfH, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float halfW, halfH;
			HalfSize(out halfW, out halfH);
			float x = (position.x - 0.5f) * 2f * halfW;
			float y = (position.y - 0.5f) * 2f * halfH;
			if (!orthographic)
			{
				x *= position.z;
				y *= position.z;
			}
			return t.position + t.rotation * new Vector3(x, y, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width > 0f ? (position.x - r.x) / r.width : 0f, r.height > 0f ? (position.y - r.y) / r.height : 0f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		/// <summary>A ray from the near plane through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic)
				return new Ray(near, transform.forward);
			return new Ray(near, near - transform.position);
		}

		/// <summary>
		/// Empty here, where Unity renders the camera's view at once.
		/// </summary>
		public void Render() { }
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2
	}

	[System.Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2
	}
}
