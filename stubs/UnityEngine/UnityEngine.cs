// A plain stand-in for the Unity engine: only the members that the scripts in src/ and the example call,
// doing the engine's part. Nothing is drawn and no sound plays.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NV = System.Numerics.Vector3;
using NQ = System.Numerics.Quaternion;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new(0, 1, 0);
		public static Vector3 right => new(1, 0, 0);
		public static Vector3 forward => new(0, 0, 1);
		public static Vector3 operator *(Vector3 v, float f) => From(v.V * f);
		public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.V + b.V);
		public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.V - b.V);
		internal NV V => new(x, y, z);
		internal static Vector3 From(NV v) => new(v.X, v.Y, v.Z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new(0, 0, 0, 1);
		// Degrees, applied about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => From(NQ.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
		public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Q * b.Q);
		public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(NV.Transform(v.V, q.Q));
		internal NQ Q => new(x, y, z, w);
		internal static Quaternion From(NQ q) { q = NQ.Normalize(q); return new(q.X, q.Y, q.Z, q.W); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
	}

	public static class Random
	{
		public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
		/// <summary>
		/// Whole-degree Euler angles drawn per axis, unlike Unity, whose Random.rotation is
		/// uniformly distributed over all rotations.
		/// </summary>
		public static Quaternion rotation => Quaternion.Euler(Range(0, 360), Range(0, 360), Range(0, 360));
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Time
	{
		public static float time, deltaTime, fixedTime;
	}

	public static class Input
	{
		public static Vector3 acceleration;
		public static int touchCount;
		public static readonly HashSet<string> buttonsHeld = new();
		public static bool GetButton(string buttonName) => buttonsHeld.Contains(buttonName);
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory, ints only, and lost when the process ends, unlike Unity, which saves
		/// prefs to disk.
		/// </summary>
		static readonly Dictionary<string, int> ints = new();
		public static int GetInt(string key, int defaultValue) => ints.GetValueOrDefault(key, defaultValue);
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
	}

	public static class Application
	{
		// The host registers each level's builder and stops on quitRequested.
		public static readonly Dictionary<string, Action> levels = new();
		public static bool quitRequested;
		internal static string levelToLoad;
		public static void LoadLevel(string name) => levelToLoad = name;
		/// <summary>
		/// Only sets a flag for the host loop to read, unlike Unity, where Quit closes the player.
		/// </summary>
		public static void Quit() => quitRequested = true;
	}

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius) =>
			Engine.Active<Collider>().Where(c => NV.Distance(c.transform.position.V, position.V) < radius + c.radius).ToArray();
	}

	public class Object
	{
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var copy = Copy((GameObject)original, map);
			copy.name += "(Clone)";
			copy.SetActive(true);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// References into the copied hierarchy point at the copies; each copy gets its own material.
			foreach (var c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out var n))
							f.SetValue(c, n);
						else if (f.GetValue(c) is Material m)
							f.SetValue(c, new Material { color = m.color });
			return copy;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag };
			copy.SetActive(original.activeSelf);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (var c in original.components)
				copy.components.Add((Component)(map[c] = (Object)c.MemberwiseClone()));
			foreach (var child in original.transform.children)
				Copy(child.gameObject, map).transform.parent = copy.transform;
			return copy;
		}

		/// <summary>
		/// Takes only game objects, since anything else fails the cast, and sends no OnDestroy,
		/// unlike Unity, which also destroys components and calls OnDestroy.
		/// </summary>
		public static void Destroy(Object obj, float t = 0) => Engine.due.Add((Time.time + t, () => Engine.Remove((GameObject)obj)));
	}

	public class GameObject : Object
	{
		public string name, tag = "Untagged";
		internal bool activeSelf = true;
		public readonly Transform transform;
		internal readonly List<Component> components = new();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() where T : Component =>
			components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

		// Calls the method of that name, private ones included, on every script of this object.
		public void SendMessage(string methodName, object value = null)
		{
			// A method name that no script has is skipped silently, unlike Unity's default
			// SendMessage, which logs an error when nothing receives the message.
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				b.Call(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public AudioSource audio => gameObject.GetComponent<AudioSource>();
		public GUIText guiText => gameObject.GetComponent<GUIText>();
		public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get => parentTransform;
			// Keeps the local position and rotation, leaves the child in the old parent's list and
			// does not accept null, unlike Unity, which keeps the world pose and allows
			// unparenting.
			set { parentTransform = value; value.children.Add(this); }
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.From(NQ.Inverse(parent.rotation.Q)) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = Quaternion.From(parent == null ? value.Q : NQ.Inverse(parent.rotation.Q) * value.Q);
		}

		public void Translate(Vector3 translation) => position = position + rotation * translation;
		public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);

		// Turns the forward (z) axis at the point, the up (y) axis as near worldUp as it can go.
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var forward = (worldPosition - position).V;
			if (NV.Cross(worldUp.V, forward) != NV.Zero)
				rotation = Quaternion.From(NQ.CreateFromRotationMatrix(System.Numerics.Matrix4x4.CreateWorld(NV.Zero, -forward, worldUp.V)));
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time) => Engine.due.Add((Time.time + time, () => Call(methodName)));

		internal void Call(string methodName, object value = null)
		{
			var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class Collider : Component
	{
		public float radius = 0.5f;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class Material
	{
		public Color color = new(1, 1, 1);
	}

	public class Renderer : Component
	{
		public Material material = new();
		/// <summary>
		/// Tests only the object's position against the main camera's viewport, unlike Unity, which
		/// checks the renderer's bounds against every camera.
		/// </summary>
		public bool isVisible => Camera.main.WorldToViewportPoint(transform.position) is { x: >= 0 and <= 1, y: >= 0 and <= 1 };
	}

	public class GUIText : Behaviour
	{
		public string text;
		public Color color = new(1, 1, 1);
	}

	// No sound device here: clips are blank and PlayOneShot plays nothing.
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { }
	}

	// Orthographic, looking along +z.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5, aspect = 1.5f;
		public static Camera main => Engine.Active<Camera>().FirstOrDefault();

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var d = position - transform.position;
			return new(d.x / (2 * orthographicSize * aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
		}
	}

	// The host's side: the objects of the loaded level, level loading and the frame loop.
	public static class Engine
	{
		public static readonly List<GameObject> objects = new();
		// Invokes and destroys, run at the end of the frame in which their time has come.
		internal static readonly List<(float time, Action action)> due = new();
		static HashSet<(Collider, Collider)> contacts = new();

		public static void Load(string level)
		{
			objects.Clear();
			due.Clear();
			Application.levelToLoad = null;
			Application.levels[level]();
		}

		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.fixedTime = Time.time;
			var behaviours = Active<MonoBehaviour>().ToList();
			foreach (var b in behaviours.Where(b => !b.started))
			{
				b.started = true;
				b.Call("Start");
			}
			void Each(string message)
			{
				foreach (var b in behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy))
					b.Call(message);
			}
			Each("Update");
			// Contacts are found once per frame after Update, from collider radii alone, unlike
			// Unity, which runs physics at its fixed step before Update; only pairs that are new
			// this frame get OnCollisionEnter.
			var now = Active<Collider>().SelectMany(a => Physics.OverlapSphere(a.transform.position, a.radius).Where(b => b != a).Select(b => (a, b))).ToHashSet();
			foreach (var (a, b) in now.Except(contacts).ToList())
				a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
			contacts = now;
			Each("OnGUI");
			foreach (var d in due.Where(d => d.time <= Time.time).ToList())
			{
				due.Remove(d);
				d.action();
			}
			if (Application.levelToLoad != null)
				Load(Application.levelToLoad);
		}

		internal static IEnumerable<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

		internal static void Remove(GameObject o)
		{
			objects.Remove(o);
			o.transform.children.ForEach(c => Remove(c.gameObject));
		}
	}
}
