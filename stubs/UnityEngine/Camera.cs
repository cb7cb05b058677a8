// Stand-in for the Unity engine: screen, camera, rays and box raycasts.
using System;

namespace UnityEngine;

public static class Screen
{
	/// <summary>
	/// Fixed at 720 by 1280 here, whereas Unity reports the real screen or window size.
	/// </summary>
	public static int width => 720;
	public static int height => 1280;
}

public class Camera : Behaviour
{
	public static Camera main
	{
		get
		{
			// Takes the first camera on an active object and ignores the tag and enabled state;
			// Unity's Camera.main needs an enabled camera tagged MainCamera.
			foreach (GameObject go in GameObject.Live)
			{
				Camera c = go.activeSelf ? go.GetComponent<Camera>() : null;
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}
	}

	public float fieldOfView { get; set; } = 60f;

	// Half the view height at distance 1.
	float HalfHeight => MathF.Tan(fieldOfView * MathF.PI / 360f);
	float HalfWidth => HalfHeight * Screen.width / Screen.height;

	public Ray ScreenPointToRay(Vector3 screenPos)
	{
		Quaternion r = transform.rotation;
		float sx = (screenPos.x / Screen.width * 2f - 1f) * HalfWidth;
		float sy = (screenPos.y / Screen.height * 2f - 1f) * HalfHeight;
		return new Ray(transform.position, r * Vector3.forward + r * Vector3.right * sx + r * Vector3.up * sy);
	}

	public Vector3 WorldToScreenPoint(Vector3 world)
	{
		Quaternion r = transform.rotation;
		Vector3 d = world - transform.position;
		float depth = Vector3.Dot(d, r * Vector3.forward);
		float sx = Vector3.Dot(d, r * Vector3.right) / (depth * HalfWidth);
		float sy = Vector3.Dot(d, r * Vector3.up) / (depth * HalfHeight);
		return new Vector3((sx + 1f) * 0.5f * Screen.width, (sy + 1f) * 0.5f * Screen.height, depth);
	}
}

public struct Ray
{
	public Ray(Vector3 origin, Vector3 direction)
	{
		this.origin = origin;
		this.direction = direction.normalized;
	}

	public Vector3 origin { get; set; }
	public Vector3 direction { get; set; }
}

public struct RaycastHit
{
	public Vector3 point { get; set; }
	public Vector3 normal { get; set; }
}

public static class Physics
{
	public static bool Raycast(Ray ray, out RaycastHit hit)
	{
		hit = default;
		float best = float.PositiveInfinity;
		// Tests only BoxColliders, as axis-aligned boxes sized by the object's localScale; Unity
		// casts against every collider type and honours rotation and the collider's own size.
		foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
		{
			Vector3 half = box.transform.localScale * 0.5f;
			if (HitBox(ray, box.transform.position - half, box.transform.position + half, out float t, out Vector3 normal) && t < best)
			{
				best = t;
				hit = new RaycastHit { point = ray.origin + ray.direction * t, normal = normal };
			}
		}
		return best < float.PositiveInfinity;
	}

	// Slab test; t is where the ray enters the box, normal the entered face's outward normal.
	static bool HitBox(Ray ray, Vector3 a, Vector3 b, out float t, out Vector3 normal)
	{
		float near = float.NegativeInfinity, far = float.PositiveInfinity;
		t = 0f;
		normal = Vector3.zero;
		foreach (Vector3 e in new[] { Vector3.right, Vector3.up, Vector3.forward })
		{
			float o = Vector3.Dot(ray.origin, e), d = Vector3.Dot(ray.direction, e);
			float lo = Math.Min(Vector3.Dot(a, e), Vector3.Dot(b, e)), hi = Math.Max(Vector3.Dot(a, e), Vector3.Dot(b, e));
			if (d == 0f)
			{
				if (o < lo || o > hi)
				{
					return false;
				}
				continue;
			}
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			if (Math.Min(t1, t2) > near)
			{
				near = Math.Min(t1, t2);
				// Entering through the low face means the normal points down the axis.
				normal = t1 < t2 ? Vector3.zero - e : e;
			}
			far = Math.Min(far, Math.Max(t1, t2));
		}
		t = near;
		return near >= 0f && near <= far;
	}
}
