// Stands in for Unity's engine, which can't run here: plain physics, sound and animation. Bodies fall
// onto a flat ground at y = 0, ConstantForce pushes in its body's own frame, rays hit axis-aligned
// boxes; sound and animation keep what the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Impulse }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += force / mass;
		}
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 relativeForce;
	}

	/// <summary>
	/// An axis-aligned box of the given size round its object's position.
	/// </summary>
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// From the camera through the screen point, with a 60 degree vertical field of view.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float tan = (float)Math.Tan(Math.PI / 6);
			Vector3 view = new Vector3((pos.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height, (pos.y / Screen.height * 2 - 1) * tan, 1);
			return new Ray(transform.position, transform.TransformDirection(view));
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest active collider that the ray enters within maxDistance.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			foreach (Collider c in Engine.Live<Collider>())
			{
				Vector3 low = c.transform.position - c.size / 2, high = c.transform.position + c.size / 2;
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3; i++)
				{
					float t1 = (low[i] - ray.origin[i]) / ray.direction[i], t2 = (high[i] - ray.origin[i]) / ray.direction[i];
					if (ray.direction[i] == 0)
						far = ray.origin[i] < low[i] || ray.origin[i] > high[i] ? -1 : far;
					else
					{
						near = Math.Max(near, Math.Min(t1, t2));
						far = Math.Min(far, Math.Max(t1, t2));
					}
				}
				if (near <= far)
				{
					maxDistance = near;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider;
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Engine.Live<Rigidbody>())
			{
				ConstantForce push = body.GetComponent<ConstantForce>();
				Collider box = body.GetComponent<Collider>();
				if (push)
					body.velocity += body.transform.TransformDirection(push.relativeForce) / body.mass * dt;
				body.velocity.y -= 9.81f * dt;
				Vector3 p = body.transform.position + body.velocity * dt;
				float bottom = box ? box.size.y / 2 : 0;
				if (p.y <= bottom)
				{
					p.y = bottom;
					body.velocity.y = Math.Max(body.velocity.y, 0);
				}
				body.transform.position = p;
			}
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class Animator : Behaviour
	{
		public Dictionary<string, int> parameters = new Dictionary<string, int>();

		public int GetInteger(string name)
		{
			int value;
			parameters.TryGetValue(name, out value);
			return value;
		}

		public void SetInteger(string name, int value)
		{
			parameters[name] = value;
		}
	}

	public class Animation : Behaviour
	{
		// The clip now playing.
		public string playing { get; private set; }

		public void CrossFade(string animation)
		{
			playing = animation;
		}
	}
}
