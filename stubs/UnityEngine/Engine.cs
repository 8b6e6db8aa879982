// Stand-in for the Unity engine: objects, components, lifecycle, frame loop and the few services the game calls.
// Unity is a host program and is not rebuilt; this is a plain stand-in that lets the game's scripts run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates part of Unity's API: objects with destroy-aware null checks, a GameObject and
	/// component hierarchy, vectors, PlayerPrefs kept in a text file, and Resources read from disk.
	/// SceneRunner drives Awake, OnEnable, Start, Update, coroutines, overlap triggers and deferred
	/// destruction, one Step at a time.
	/// </summary>
	public class Object
	{
		string n;
		internal bool destroyed;
		public virtual string name { get => n; set => n = value; }
		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		internal virtual Object Copy() => (Object)MemberwiseClone();
		public static Object Instantiate(Object original) => SceneRunner.Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)SceneRunner.Clone(original);
		public static void Destroy(Object obj) { if (obj) SceneRunner.pending.Add(obj); }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, on, started;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public override string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		bool en = true;
		public bool enabled { get => en; set { if (en == value) return; en = value; if (value) SceneRunner.Enable1(this); else SceneRunner.Disable1(this); } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => SceneRunner.StartRoutine(this, routine);
		public void StopAllCoroutines() { foreach (var c in SceneRunner.routines) if (ReferenceEquals(c.m, this)) c.done = true; }
		public static void print(object message) => Debug.Log(message);
	}

	public class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool prefab;
		Transform t;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			t = new Transform { go = this };
			comps.Add(t);
			SceneRunner.Register(this);
		}
		public Transform transform { get => t; internal set => t = value; }
		public GameObject gameObject => this;
		internal bool ActiveLocal => activeSelf && (t.p == null || t.p.go.ActiveLocal);
		public bool activeInHierarchy => !prefab && !destroyed && ActiveLocal;
		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			SceneRunner.Changed(this, was);
		}
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
		public Component AddComponent(Type componentType) => Add((Component)Activator.CreateInstance(componentType));
		Component Add(Component c)
		{
			c.go = this;
			comps.Add(c);
			if (!SceneRunner.loading && activeInHierarchy) { SceneRunner.Awake1(c); SceneRunner.Enable1(c); }
			return c;
		}
		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !ActiveLocal) return default;
			foreach (var c in comps) if (c is T r) return r;
			foreach (var k in t.kids)
			{
				var r = k.go.GetComponentInChildren<T>(includeInactive);
				if (r != null) return r;
			}
			return default;
		}
		/// <summary>
		/// Only components whose class, up to Component, defines the method with one or zero
		/// parameters receive it. If none do, nothing happens, while Unity's default
		/// RequireReceiver option logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var b in comps.OfType<MonoBehaviour>().ToArray())
			{
				var m = SceneRunner.Method(b.GetType(), methodName, 1);
				if (m != null) SceneRunner.Invoke(m, b, new[] { value });
				else if ((m = SceneRunner.Method(b.GetType(), methodName, 0)) != null) SceneRunner.Invoke(m, b, null);
			}
		}
		public static GameObject Find(string path)
		{
			foreach (var g in SceneRunner.all)
			{
				if (!g.activeInHierarchy) continue;
				var p = SceneRunner.PathOf(g);
				if (p == path || p.EndsWith("/" + path)) return g;
			}
			return null;
		}
	}

	public class Transform : Component
	{
		internal Transform p;
		internal List<Transform> kids = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent
		{
			get => p;
			// Setting parent here leaves localPosition unchanged, so the world position moves with
			// the new parent. Unity's parent setter keeps the world position and adjusts the local
			// one.
			set
			{
				if (ReferenceEquals(p, value)) return;
				bool was = go.activeInHierarchy;
				p?.kids.Remove(this);
				p = value;
				value?.kids.Add(this);
				SceneRunner.Changed(go, was);
			}
		}
		public Vector3 position
		{
			// World position here applies only parent positions and scales and ignores rotation;
			// Unity also applies parent rotations.
			get => p == null ? localPosition : p.position + Vector3.Scale(p.lossyScale, localPosition);
			set
			{
				if (p == null) { localPosition = value; return; }
				Vector3 d = value - p.position, s = p.lossyScale;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}
		public Vector3 lossyScale => p == null ? localScale : Vector3.Scale(p.lossyScale, localScale);
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		public void Translate(Vector3 translation) => position += translation;
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => "(" + Vector3.F(x) + ", " + Vector3.F(y) + ")";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) { var d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		internal static string F(float f) => f.ToString("F1", CultureInfo.InvariantCulture);
		public override string ToString() => "(" + F(x) + ", " + F(y) + ", " + F(z) + ")";
	}

	public struct Quaternion
	{
		Vector3 e;
		static float N(float a) => (a % 360 + 360) % 360;
		public static Quaternion Euler(Vector3 euler) => new Quaternion { e = new Vector3(N(euler.x), N(euler.y), N(euler.z)) };
		public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
		public static Quaternion identity => default;
		public Vector3 eulerAngles => e;
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color yellow => new Color(1, 1, 0);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f);
		public static Color green => new Color(0, 1, 0);
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color red => new Color(1, 0, 0);
	}

	public static class Mathf
	{
		public static int Abs(int v) => Math.Abs(v);
		public static float Abs(float v) => Math.Abs(v);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static int Max(int a, int b) => Math.Max(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);
		public static float Floor(float f) => MathF.Floor(f);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		public static int RoundToInt(float f) => (int)MathF.Round(f);
		public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
	}

	public static class Random
	{
		static System.Random r = new System.Random();
		public static int Range(int min, int max) => max <= min ? min : r.Next(min, max);
		public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
		public static void InitState(int seed) => r = new System.Random(seed);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float s;
		public WaitForSeconds(float seconds) { s = seconds; }
	}
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m;
		internal IEnumerator e;
		internal object w;
		internal double waited;
		internal int frame;
		internal bool done;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> d;
		static string FilePath { get { var p = Environment.GetEnvironmentVariable("PLAYERPREFS"); return string.IsNullOrEmpty(p) ? "PlayerPrefs.txt" : p; } }
		static Dictionary<string, object> D { get { if (d == null) Reload(); return d; } }
		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unesc(string s)
		{
			var b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		public static void Reload()
		{
			d = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (var line in File.ReadAllLines(FilePath))
			{
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				var v = Unesc(p[2]);
				d[Unesc(p[0])] = p[1] == "int" ? int.Parse(v, CultureInfo.InvariantCulture) : p[1] == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
		}
		public static void Save()
		{
			File.WriteAllLines(FilePath, D.Select(kv => Esc(kv.Key) + "\t" + (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t"
				+ Esc(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		/// <summary>
		/// Every set writes the whole store to the file at once, whereas Unity holds changes in
		/// memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object v) { D[key] = v; Save(); }
		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static float GetFloat(string key, float defaultValue = 0) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static void SetFloat(string key, float value) => Set(key, value);
		public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static void DeleteKey(string key) { if (D.Remove(key)) Save(); }
		public static void DeleteAll() { D.Clear(); Save(); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>(), prefabs = new Dictionary<string, Object>();
		public static void Register(string name, GameObject prefab) => prefabs[name] = SceneRunner.MakePrefab(prefab);
		public static T Load<T>(string path) where T : Object => Load(path) as T;
		public static Object Load(string path)
		{
			if (prefabs.TryGetValue(path, out var o) || cache.TryGetValue(path, out o)) return o;
			var f = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			var last = path.Split('/').Last();
			if (File.Exists(f + ".txt")) o = new TextAsset { text = File.ReadAllText(f + ".txt"), name = last };
			else if (File.Exists(f + ".png"))
			{
				var b = File.ReadAllBytes(f + ".png");
				int W(int i) => b.Length < i + 4 ? 0 : b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
				o = new Texture2D(W(16), W(20)) { name = last };
			}
			return cache[path] = o;
		}
	}

	public class TextAsset : Object { public string text { get; set; } }
	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public int width { get; }
		public int height { get; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Material : Object
	{
		Dictionary<string, Vector2> off = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string name, Vector2 value) => off[name] = value;
		public Vector2 GetTextureOffset(string name) => off.TryGetValue(name, out var v) ? v : default;
		internal override Object Copy() { var m = (Material)base.Copy(); m.off = new Dictionary<string, Vector2>(off); return m; }
	}
	public class Renderer : Component
	{
		Material m;
		/// <summary>
		/// On first use this gives a new blank Material, while Unity's getter returns an instance
		/// copied from the renderer's shared material.
		/// </summary>
		public Material material { get => m ?? (m = new Material()); set => m = value; }
	}
	public class SpriteRenderer : Renderer { }
	public class Animator : Behaviour
	{
		public string CurrentState { get; private set; }
		/// <summary>
		/// Play only records the state name here; no animation runs or changes any value, unlike
		/// Unity's Animator.
		/// </summary>
		public void Play(string stateName) => CurrentState = stateName;
	}
	public class Collider : Component { public bool enabled { get; set; } = true; }
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}
	public struct RaycastHit { public Collider collider; }

	public static class Physics
	{
		/// <summary>
		/// Unity sweeps a capsule along direction in 3D and fills in hit details. This version
		/// ignores direction and z and treats maxDistance as extra radius. It reports any enabled
		/// collider in the mask whose x,y box comes within that range of the segment, and sets only
		/// the collider.
		/// </summary>
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in SceneRunner.Colliders(false))
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var (bc, h) = SceneRunner.Box(c);
				float Dist(float t)
				{
					var q = point1 + (point2 - point1) * t;
					float dx = Math.Max(Math.Abs(q.x - bc.x) - h.x, 0), dy = Math.Max(Math.Abs(q.y - bc.y) - h.y, 0);
					return MathF.Sqrt(dx * dx + dy * dy);
				}
				float lo = 0, hi = 1;
				for (int i = 0; i < 60; i++)
				{
					float a = lo + (hi - lo) / 3, b = hi - (hi - lo) / 3;
					if (Dist(a) <= Dist(b)) hi = b; else lo = a;
				}
				if (Math.Min(Dist(lo), Math.Min(Dist(0), Dist(1))) <= radius + maxDistance) hits.Add(new RaycastHit { collider = c });
			}
			return hits.ToArray();
		}
	}

	public struct LayerMask
	{
		/// <summary>
		/// Only Default and UI are known here and any other name gives -1, while Unity returns the
		/// layer set up in the project.
		/// </summary>
		public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : layerName == "UI" ? 5 : -1;
	}
	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here; Unity reports the actual screen or window size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}
	public static class Application
	{
		/// <summary>
		/// Unity's Quit ends the player; here it only logs and sets QuitRequested.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); SceneRunner.QuitRequested = true; }
	}
	public static class AudioListener { public static float volume = 1; }
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> f = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => f.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
	}
	public class WWW
	{
		public string error { get; }
		public string text { get; } = "";
		public bool isDone { get; }
		/// <summary>
		/// The POST runs synchronously in the constructor with a five-second timeout, so isDone is
		/// already true. Unity's WWW starts the request and completes it over later frames.
		/// </summary>
		public WWW(string url, WWWForm form)
		{
			try
			{
				using var c = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
				using var r = c.PostAsync(url, new FormUrlEncodedContent(form.f)).GetAwaiter().GetResult();
				text = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
			isDone = true;
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		protected string cls;
		/// <summary>
		/// Nothing reaches Java here: construction and every call only log, Call&lt;T&gt; returns
		/// default, and GetStatic gives a new logging object or default. Unity's versions call into
		/// the Android Java runtime.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { cls = className; Log("new", args); }
		void Log(string m, object[] a) => Debug.Log("AndroidJava call " + cls + "." + m + "(" + string.Join(", ", a) + ")");
		public void Call(string methodName, params object[] args) => Log(methodName, args);
		public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return default; }
		public T GetStatic<T>(string fieldName)
		{
			Log(fieldName, new object[0]);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(cls + "." + fieldName) : default;
		}
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class SceneRunner
	{
		internal static List<GameObject> all = new List<GameObject>(), loaded;
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Object> pending = new List<Object>();
		internal static bool loading;
		static int frame;
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags BF = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static bool QuitRequested { get; set; }
		public static IEnumerable<GameObject> Objects => all.ToArray();
		public static string PathOf(GameObject go) => go.transform.p == null ? go.name : PathOf(go.transform.p.go) + "/" + go.name;

		internal static void Register(GameObject g) { all.Add(g); if (loading) loaded.Add(g); }

		public static void LoadScene(Action build)
		{
			loading = true;
			loaded = new List<GameObject>();
			try { build(); } finally { loading = false; }
			foreach (var g in loaded) if (g.activeInHierarchy) Wake(g);
			loaded = null;
		}

		public static GameObject MakePrefab(GameObject go)
		{
			var t = go.transform;
			t.p?.kids.Remove(t);
			t.p = null;
			foreach (var g in Sub(go, true)) { g.prefab = true; all.Remove(g); }
			return go;
		}

		internal static MethodInfo Method(Type type, string name, int argc)
		{
			if (methods.TryGetValue((type, name, argc), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
				m = t.GetMethods(BF).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return methods[(type, name, argc)] = m;
		}
		internal static void Invoke(MethodInfo m, object target, object[] args) => m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		static void Call(Component c, string name, params object[] args)
		{
			var m = Method(c.GetType(), name, args.Length);
			if (m != null) Invoke(m, c, args);
		}

		static bool Enabled(Component c) => !(c is Behaviour b) || b.enabled;
		internal static void Awake1(Component c)
		{
			if (c.awoken || c.destroyed || !c.go.activeInHierarchy) return;
			c.awoken = true;
			Call(c, "Awake");
		}
		internal static void Enable1(Component c)
		{
			if (!c.awoken || c.on || c.destroyed || !Enabled(c) || !c.go.activeInHierarchy) return;
			c.on = true;
			Call(c, "OnEnable");
		}
		internal static void Disable1(Component c)
		{
			if (!c.on) return;
			c.on = false;
			Call(c, "OnDisable");
		}
		static void Wake(GameObject g)
		{
			foreach (var c in g.comps.ToArray()) Awake1(c);
			foreach (var c in g.comps.ToArray()) Enable1(c);
		}

		static List<GameObject> Sub(GameObject g, bool inactiveToo, List<GameObject> acc = null)
		{
			acc = acc ?? new List<GameObject>();
			acc.Add(g);
			foreach (var k in g.transform.kids.ToArray()) if (inactiveToo || k.go.activeSelf) Sub(k.go, inactiveToo, acc);
			return acc;
		}

		internal static void Changed(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (was && !now)
				foreach (var x in Sub(g, false))
					foreach (var c in x.comps.ToArray()) { Disable1(c); StopRoutines(c); }
			else if (!was && now && !loading)
				foreach (var x in Sub(g, false)) Wake(x);
		}

		static void StopRoutines(Component c) { foreach (var r in routines) if (ReferenceEquals(r.m, c)) r.done = true; }

		internal static Object Clone(Object o)
		{
			if (!(o is GameObject) && !(o is Component)) return o.Copy();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneGo(o as GameObject ?? ((Component)o).go, map);
			foreach (var v in map.Values.ToArray())
			{
				if (!(v is Component c)) continue;
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BF))
						if (!f.FieldType.IsValueType && f.GetValue(c) is object x && map.TryGetValue(x, out var n)) f.SetValue(c, n);
				if (c is global::UIEventListener l) l.onClick = null;
			}
			root.transform.p = null;
			if (!loading && root.activeInHierarchy) foreach (var x in Sub(root, false)) Wake(x);
			return (Object)map[o];
		}

		static GameObject CloneGo(GameObject s, Dictionary<object, object> map)
		{
			var g = (GameObject)s.Copy();
			g.prefab = false;
			g.comps = new List<Component>();
			map[s] = g;
			Register(g);
			foreach (var c in s.comps)
			{
				var k = (Component)c.Copy();
				k.go = g;
				k.awoken = k.on = k.started = false;
				g.comps.Add(k);
				map[c] = k;
			}
			g.transform = (Transform)map[s.transform];
			g.transform.kids = new List<Transform>();
			foreach (var t in s.transform.kids) g.transform.kids.Add(CloneGo(t.go, map).transform);
			return g;
		}

		internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator e)
		{
			if (!m.go.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + m.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m = m, e = e };
			routines.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			if (c.e.MoveNext()) { c.w = c.e.Current; c.waited = 0; c.frame = frame; }
			else c.done = true;
		}

		internal static IEnumerable<Collider> Colliders(bool boxOnly)
		{
			foreach (var g in all.ToArray())
				if (g.activeInHierarchy)
					foreach (var c in g.comps.OfType<Collider>().ToArray())
						if (c.enabled && (!boxOnly || c is BoxCollider)) yield return c;
		}
		internal static (Vector3, Vector3) Box(Collider c)
		{
			var b = c as BoxCollider;
			var s = c.transform.lossyScale;
			var ctr = c.transform.position + (b == null ? Vector3.zero : Vector3.Scale(b.center, s));
			var h = b == null ? Vector3.zero : Vector3.Scale(b.size, s) / 2;
			return (ctr, new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)));
		}

		public static void Step() => Step(1f / 30f);
		public static void Step(float dt)
		{
			frame++;
			Time.deltaTime = dt;
			Time.time += dt;
			bool Live(Component c) => !c.destroyed && c.awoken && Enabled(c) && c.go.activeInHierarchy;
			var list = all.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.ToArray()).Where(Live).ToList();
			foreach (var c in list) if (!c.started && Live(c)) { c.started = true; Call(c, "Start"); }
			foreach (var c in list) if (Live(c)) Call(c, "Update");

			foreach (var c in routines.ToArray())
			{
				if (c.done || c.frame == frame) continue;
				if (!c.m || !c.m.go.activeInHierarchy) { c.done = true; continue; }
				bool go = c.w is WaitForSeconds s ? (c.waited += dt) + 1e-4 >= s.s : !(c.w is Coroutine k) || k.done;
				if (go) Advance(c);
			}
			routines.RemoveAll(c => c.done);

			// Any two enabled box colliders on different objects whose x,y boxes overlap get
			// OnTriggerStay each frame, after Update and coroutines. Unity sends it from the
			// physics step before Update, and only when trigger and Rigidbody setup allow.
			var cols = Colliders(true).ToArray();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					Collider a = cols[i], b = cols[j];
					if (a.go == b.go) continue;
					var (ac, ah) = Box(a);
					var (bc, bh) = Box(b);
					if (Math.Abs(ac.x - bc.x) >= ah.x + bh.x || Math.Abs(ac.y - bc.y) >= ah.y + bh.y) continue;
					foreach (var c in a.go.comps.ToArray()) if (c.awoken) Call(c, "OnTriggerStay", b);
					foreach (var c in b.go.comps.ToArray()) if (c.awoken) Call(c, "OnTriggerStay", a);
				}

			while (pending.Count > 0)
			{
				var batch = pending.ToArray();
				pending.Clear();
				foreach (var o in batch) DestroyNow(o);
			}
			routines.RemoveAll(c => !c.m);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				var sub = Sub(g, true);
				foreach (var x in sub) foreach (var c in x.comps.ToArray()) Disable1(c);
				foreach (var x in sub) foreach (var c in x.comps.ToArray()) if (c.awoken) Call(c, "OnDestroy");
				var t = g.transform;
				t.p?.kids.Remove(t);
				t.p = null;
				foreach (var x in sub) { x.destroyed = true; all.Remove(x); foreach (var c in x.comps) c.destroyed = true; }
			}
			else if (o is Component c)
			{
				Disable1(c);
				if (c.awoken) Call(c, "OnDestroy");
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		public static void Reset()
		{
			foreach (var g in all.Concat(Resources.prefabs.Values.OfType<GameObject>()).ToArray())
				foreach (var x in Sub(g, true)) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
			all.Clear();
			routines.Clear();
			pending.Clear();
			Resources.cache.Clear();
			Resources.prefabs.Clear();
			loading = false;
			loaded = null;
			frame = 0;
			Time.time = 0;
			Time.deltaTime = 0;
			QuitRequested = false;
			PlayerPrefs.Reload();
		}
	}
}
