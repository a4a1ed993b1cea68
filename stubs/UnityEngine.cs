// Stand-in for the Unity engine: not Unity, only the members that this game calls, so that it
// builds and runs as a console program. It draws nothing and plays nothing: art and sound are
// blank placeholders named after their path. The host drives it one frame at a time with
// MonoBehaviour.StepFrame, the one member that is not Unity's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine{
	public struct Vector2{
		public float x, y;
		public Vector2(float x, float y){ this.x = x; this.y = y; }
		public static bool operator ==(Vector2 a, Vector2 b){ float dx = a.x - b.x, dy = a.y - b.y; return dx * dx + dy * dy < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b){ return !(a == b); }
		public override bool Equals(object o){ return o is Vector2 v && this == v; }
		public override int GetHashCode(){ return x.GetHashCode() ^ y.GetHashCode(); }
		public static float Distance(Vector2 a, Vector2 b){ return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
		public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta){
			float d = Distance(current, target);
			if(d <= maxDistanceDelta || d == 0)  return target;
			return new Vector2(current.x + (target.x - current.x) / d * maxDistanceDelta, current.y + (target.y - current.y) / d * maxDistanceDelta);
		}
	}
	public struct Vector3{
		public float x, y, z;
		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
	}
	public struct Color{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a){ this.r = r; this.g = g; this.b = b; this.a = a; }
	}
	public static class Mathf{
		public static float Sin(float f){ return (float)Math.Sin(f); }
		public static float Abs(float f){ return Math.Abs(f); }
		public static float MoveTowards(float current, float target, float maxDelta){
			if(Math.Abs(target - current) <= maxDelta)  return target;
			return current + Math.Sign(target - current) * maxDelta;
		}
	}
	public static class Time{
		public static float time, deltaTime;
	}
	public static class Debug{
		public static void Log(object message){ Console.WriteLine(message); }
	}
	public enum SystemLanguage{ English, Japanese }
	public static class Application{
		public static SystemLanguage systemLanguage{
			get{ return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English; }
		}
		public static void OpenURL(string url){ Console.WriteLine("OpenURL " + url); }
	}
	public static class SleepTimeout{
		public const int NeverSleep = -1;
	}
	public static class Screen{
		public static int width, height, sleepTimeout;
	}
	// Ints kept in a file in the working directory: read at the first call, written by Save.
	public static class PlayerPrefs{
		private const string FILE = "PlayerPrefs.txt";
		private static Dictionary<string, int> prefs;
		private static Dictionary<string, int> load(){
			if(prefs == null)  prefs = File.Exists(FILE) ? File.ReadAllLines(FILE).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
			return prefs;
		}
		public static int GetInt(string key, int defaultValue){ return load().TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value){ load()[key] = value; }
		public static void Save(){ File.WriteAllLines(FILE, load().Select(p => p.Key + "=" + p.Value)); }
		public static void DeleteAll(){
			prefs = null;
			File.Delete(FILE);
		}
	}
	// Mouse button 0 and its position in pixels, origin at the bottom left, as the host gave them.
	public static class Input{
		internal static bool held, wasHeld;
		public static Vector3 mousePosition;
		public static bool GetMouseButtonDown(int button){ return button == 0 && held && !wasHeld; }
		public static bool GetMouseButton(int button){ return button == 0 && held; }
		public static bool GetMouseButtonUp(int button){ return button == 0 && !held && wasHeld; }
	}

	public class Object{
		public string name;
		public static void Destroy(Object obj){
			if(obj is GameObject go)  GameObject.live.Remove(go);
		}
		public static T[] FindObjectsOfType<T>() where T : Component{
			return GameObject.live.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToArray();
		}
	}
	public class Sprite : Object{}
	public class AudioClip : Object{}
	public class TextAsset : Object{
		public string text;
	}
	public static class Resources{
		// Art and sound are missing: a blank sprite or a silent clip named after the path. Text is
		// read from Resources/<path>.txt beside the program.
		public static T Load<T>(string path) where T : Object, new(){
			if(typeof(T) == typeof(TextAsset)){
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
				return File.Exists(file) ? new TextAsset{ name = path, text = File.ReadAllText(file) } as T : null;
			}
			return new T{ name = path };
		}
	}

	public class GameObject : Object{
		internal static List<GameObject> live = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf = true;
		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			live.Add(this);
		}
		public T AddComponent<T>() where T : Component, new(){
			T c = new T{ gameObject = this, name = name };
			components.Add(c);
			if(c is MonoBehaviour)  MonoBehaviour.Call(c, "Awake");
			return c;
		}
		public void SetActive(bool value){ activeSelf = value; }
	}
	public class Component : Object{
		public GameObject gameObject;
		public Transform transform{ get{ return gameObject.transform; } }
	}
	public class Transform : Component{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;
		public Transform parent;
	}
	public class SpriteRenderer : Component{
		public Sprite sprite;
		public string sortingLayerName;
		public Color color = new Color(1, 1, 1, 1);
	}
	// Plays nothing: it keeps which clip plays and whether it loops.
	public class AudioSource : Component{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying{ get; private set; }
		public void Play(){ isPlaying = true; }
		public void Stop(){ isPlaying = false; }
		public void PlayOneShot(AudioClip clip){}
	}
	public class MonoBehaviour : Component{
		internal static void Call(Component c, string method){
			c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
		}
		// The engine's frame: advances Time, takes the pointer from the host and calls Update on each
		// live MonoBehaviour.
		public static void StepFrame(float deltaTime, bool pressed, Vector3 mousePosition){
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.wasHeld = Input.held;
			Input.held = pressed;
			Input.mousePosition = mousePosition;
			foreach(MonoBehaviour b in FindObjectsOfType<MonoBehaviour>())  Call(b, "Update");
		}
	}
}
