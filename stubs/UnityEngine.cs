// A plain stand-in for the Unity 4 engine API (namespace UnityEngine): the host of these scripts, not
// rebuilt. Only the members the scripts call, plus what the host's part needs (Engine, AddComponent,
// SendMessage, Input.Set, Application.levelBuilder, Random.seed). No physics, rendering or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	// What the host does each frame: Start for new behaviours, Update, due coroutines, then time moves on.
	public static class Engine
	{
		public const float step = 0.02f;
		public static int frames;
		public static List<GameObject> live = new List<GameObject>();

		public static void Add(GameObject g)
		{
			live.Add(g);
			foreach (Transform child in g.transform.children)
				Add(child.gameObject);
		}

		public static void Frame()
		{
			List<MonoBehaviour> all = live.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in all)
				if (!b.started && b.gameObject.live)
				{
					b.started = true;
					b.gameObject.Call(b, "Start", null);
				}
			foreach (MonoBehaviour b in all)
				if (b.started && b.gameObject.live)
					b.gameObject.Call(b, "Update", null);
			foreach (MonoBehaviour b in all)
				foreach (MonoBehaviour.Routine r in b.routines.ToList())
					if (b.gameObject.live && r.resumeAt <= Time.time + 0.0001f)
						b.Resume(r);
			Input.last = new Dictionary<string, float>(Input.values);
			frames++;
		}
	}

	public class Object
	{
		public virtual string name { get; set; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Clone();
			copy.transform.position = position;
			copy.transform.eulerAngles = rotation.eulerAngles;
			Engine.Add(copy);
			return copy;
		}

		/// <summary>
		/// Removal is immediate here, whereas Unity destroys the object after the current Update
		/// loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject g = (GameObject)obj;
			Engine.live.Remove(g);
			foreach (Transform child in g.transform.children)
				Destroy(child.gameObject);
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return Engine.live.SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public bool live { get { return Engine.live.Contains(this); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				Call(b, methodName, new[] { value });
		}

		public void BroadcastMessage(string methodName, object value)
		{
			SendMessage(methodName, value);
			foreach (Transform child in transform.children.ToList())
				child.gameObject.BroadcastMessage(methodName, value);
		}

		internal void Call(MonoBehaviour b, string methodName, object[] args)
		{
			MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// A behaviour without a matching method is skipped silently here; Unity's SendMessage
			// logs an error when no receiver is found.
			if (m != null && m.GetParameters().Length == (args == null ? 0 : args.Length))
				m.Invoke(b, args);
		}

		internal GameObject Clone()
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.transform.localPosition = transform.localPosition;
			foreach (Component c in components.Where(c => !(c is Transform)))
				copy.components.Add(c.CopyTo(copy));
			foreach (Transform child in transform.children)
				child.gameObject.Clone().transform.parent = copy.transform;
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component CopyTo(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class MonoBehaviour : Component
	{
		internal class Routine { public IEnumerator body; public float resumeAt; }
		internal bool started;
		internal List<Routine> routines = new List<Routine>();

		public void StartCoroutine(IEnumerator routine)
		{
			Routine r = new Routine { body = routine };
			routines.Add(r);
			Resume(r);
		}

		public void StartCoroutine_Auto(IEnumerator routine)
		{
			StartCoroutine(routine);
		}

		internal void Resume(Routine r)
		{
			if (!r.body.MoveNext())
				routines.Remove(r);
			else
				r.resumeAt = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
		}

		internal override Component CopyTo(GameObject owner)
		{
			MonoBehaviour b = (MonoBehaviour)base.CopyTo(owner);
			b.started = false;
			b.routines = new List<Routine>();
			return b;
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 eulerAngles;

		public Vector3 position
		{
			// Parent position plus local offset only, ignoring the parent's rotation and scale
			// that Unity applies.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}
	}

	public class Texture : Object {}
	public class AudioClip : Object {}

	public class Material
	{
		public Color color;
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1, 1);
	}

	public class Renderer : Component
	{
		public Material material = new Material();

		internal override Component CopyTo(GameObject owner)
		{
			Renderer r = (Renderer)base.CopyTo(owner);
			r.material = new Material { color = material.color, mainTexture = material.mainTexture, mainTextureScale = material.mainTextureScale };
			return r;
		}
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Velocity here never moves the transform and no gravity acts on it; in Unity the physics
		/// step does both.
		/// </summary>
		public Vector3 velocity;

		public void AddForce(Vector3 force)
		{
			velocity = velocity + force * Engine.step;
		}
	}

	// A box of the given size around its transform.
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);

		public Vector3 ClosestPointOnBounds(Vector3 point)
		{
			Vector3 c = transform.position;
			return new Vector3(Mathf.Clamp(point.x, c.x - size.x / 2, c.x + size.x / 2),
				Mathf.Clamp(point.y, c.y - size.y / 2, c.y + size.y / 2),
				Mathf.Clamp(point.z, c.z - size.z / 2, c.z + size.z / 2));
		}
	}

	public class Collision
	{
		public Collider collider;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Clear does nothing here; in Unity it removes the live particles.
		/// </summary>
		public void Clear() {}
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine(gameObject.name + " plays " + clip.name);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Console.WriteLine(gameObject.name + " plays " + clip.name + " at " + volumeScale);
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public Vector3 normalized { get { float l = (float)Math.Sqrt(x * x + y * y + z * z); return l > 0 ? this * (1 / l) : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	// Holds only the Euler angles it was made from.
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity { get { return new Quaternion(); } }

		public static Quaternion Euler(float x, float y, float z)
		{
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color Lerp(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public override string ToString() { return string.Format("RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a); }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Repeat(float t, float length) { return t - Floor(t / length) * length; }
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		public static int seed { set { generator = new System.Random(value); } }

		public static int Range(int min, int max) { return generator.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public static class Time
	{
		/// <summary>
		/// Time moves exactly 0.02 s per Frame here, unlike Unity, where frames take real, varying
		/// time.
		/// </summary>
		public static float time { get { return Engine.frames * Engine.step; } }
	}

	public static class Input
	{
		internal static Dictionary<string, float> values = new Dictionary<string, float>();
		internal static Dictionary<string, float> last = new Dictionary<string, float>();

		public static void Set(string name, float value) { values[name] = value; }

		/// <summary>
		/// The value set is returned at once, with no smoothing, whereas Unity's keyboard axes ramp
		/// toward it.
		/// </summary>
		public static float GetAxis(string axisName) { return values.GetValueOrDefault(axisName); }
		public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0; }
		public static bool GetButtonUp(string buttonName) { return !GetButton(buttonName) && last.GetValueOrDefault(buttonName) != 0; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		public static Action<int> levelBuilder;

		public static void LoadLevel(int index)
		{
			Engine.live.Clear();
			// Old objects are dropped and the builder runs at once here; Unity completes the load
			// at the next frame.
			levelBuilder(index);
		}
	}
}
