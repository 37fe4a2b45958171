// A plain stand-in for the Unity engine, which is not on these machines: only the types and members
// the game's scripts call, and the few the host (example/, tests/) needs to play Unity's part. No
// renderer, no sound output, no physics solver.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public override string ToString () { return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
	}

	public enum ForceMode { Force, Impulse }

	public static class Mathf
	{
		public static float Abs (float f) { return Math.Abs (f); }
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3 (0, -9.81f, 0);
	}

	public static class Random
	{
		static int current = Environment.TickCount;
		static System.Random generator = new System.Random (current);

		// Setting the seed restarts the generator, so the rolls after it repeat.
		public static int seed {
			get { return current; }
			set { current = value; generator = new System.Random (value); }
		}

		// The int form excludes max, the float form includes it.
		public static int Range (int min, int max) { return generator.Next (min, max); }
		public static float Range (float min, float max) { return min + (float)generator.NextDouble () * (max - min); }

		public static Vector3 onUnitSphere {
			get {
				float z = Range (-1f, 1f), angle = Range (0f, 2 * MathF.PI), r = MathF.Sqrt (1 - z * z);
				return new Vector3 (r * MathF.Cos (angle), r * MathF.Sin (angle), z);
			}
		}

		// A uniformly random unit quaternion.
		public static Quaternion rotation {
			get {
				float u = Range (0f, 1f), a = Range (0f, 2 * MathF.PI), b = Range (0f, 2 * MathF.PI);
				float s = MathF.Sqrt (1 - u), t = MathF.Sqrt (u);
				return new Quaternion { x = s * MathF.Sin (a), y = s * MathF.Cos (a), z = t * MathF.Sin (b), w = t * MathF.Cos (b) };
			}
		}
	}

	public class GameObject
	{
		public string name;
		public readonly Transform transform;
		readonly List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
		}

		public bool activeSelf { get; private set; } = true;

		// A body that is switched off loses its motion, as the engine's does.
		public void SetActive (bool value)
		{
			activeSelf = value;
			Rigidbody body = GetComponent<Rigidbody> ();
			if (!value && body != null)
				body.velocity = body.angularVelocity = new Vector3 ();
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			T component = new T { gameObject = this };
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component
		{
			return (T)components.Find (c => c is T);
		}

		// Calls the method of that name, public or not, on every component that has one, as the
		// engine calls Awake, Update and OnTriggerEnter.
		public void SendMessage (string methodName, object value = null)
		{
			foreach (Component component in components)
				component.Call (methodName, value);
		}
	}

	public class Component
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }

		internal void Call (string methodName, object value)
		{
			MethodInfo method = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke (this, method.GetParameters ().Length == 0 ? null : new object[] { value });
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;

		// With unit mass and inertia an impulse adds straight to the spin; other modes are not called.
		public void AddTorque (Vector3 torque, ForceMode mode) { angularVelocity = angularVelocity + torque; }
	}

	public class Collider : Component
	{
	}

	public class AudioClip
	{
	}

	public class AudioSource : Component
	{
		public int oneShotsPlayed;

		public void PlayOneShot (AudioClip clip, float volumeScale) { oneShotsPlayed++; }
	}

	public class MonoBehaviour : Component
	{
		class Invocation
		{
			public string methodName;
			public float due, repeatRate;
		}

		readonly List<Invocation> invocations = new List<Invocation> ();

		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			invocations.Add (new Invocation { methodName = methodName, due = time, repeatRate = repeatRate });
		}

		// The host's part: counts the schedule down by Time.deltaTime and calls, by name, each
		// method that is due.
		public void RunDueInvokes ()
		{
			foreach (Invocation invocation in invocations) {
				invocation.due -= Time.deltaTime;
				for (; invocation.due <= 0; invocation.due += invocation.repeatRate)
					Call (invocation.methodName, null);
			}
		}

		public static void print (object message) { Console.WriteLine (message); }
	}
}
