// Stand-in for the Unity engine (UnityEngine): Camera (perspective/orthographic projection of screen points) and Screen (1136x640)
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed at 1136 by 640 in this stub, whereas Unity reports the actual screen or window
		/// size.
		/// </summary>
		public static int width { get { return 1136; } }
		public static int height { get { return 640; } }
	}

	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		internal override void OnAttached() { all.Add(this); }
		internal override void OnDetached() { all.Remove(this); }

		// The enabled camera tagged "MainCamera".
		public static Camera main { get { return all.FirstOrDefault(c => c.enabledField && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera")); } }

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}
		public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

		// Camera-space direction (z forward) through a screen point, scaled so that z = 1.
		Vector3 ViewDirection(Vector3 screen, out Vector2 ndc)
		{
			Rect p = pixelRect;
			ndc = new Vector2((screen.x - p.x) / p.width * 2f - 1f, (screen.y - p.y) / p.height * 2f - 1f);
			float tan = (float)System.Math.Tan(fieldOfView * 0.5 * System.Math.PI / 180.0);
			return new Vector3(ndc.x * tan * aspect, ndc.y * tan, 1f);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector2 ndc;
			Vector3 dir = ViewDirection(position, out ndc);
			Transform t = transform;
			if (orthographic)
			{
				Vector3 offset = new Vector3(ndc.x * orthographicSize * aspect, ndc.y * orthographicSize, nearClipPlane);
				return new Ray(t.position + t.rotation * offset, t.forward);
			}
			return new Ray(t.position + t.rotation * (dir * nearClipPlane), t.rotation * dir);
		}

		// x, y in pixels, z the distance along the camera's forward axis.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			Rect p = pixelRect;
			float nx, ny;
			if (orthographic)
			{
				nx = local.x / (orthographicSize * aspect);
				ny = local.y / orthographicSize;
			}
			else
			{
				float tan = (float)System.Math.Tan(fieldOfView * 0.5 * System.Math.PI / 180.0);
				nx = local.x / (local.z * tan * aspect);
				ny = local.y / (local.z * tan);
			}
			return new Vector3(p.x + (nx + 1f) * 0.5f * p.width, p.y + (ny + 1f) * 0.5f * p.height, local.z);
		}
	}
}
