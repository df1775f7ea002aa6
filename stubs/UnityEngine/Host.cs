// Stand-in for the Unity engine's player loop and services (time, input, prefs, level loading), with the host
// side that the example and the tests drive: the build settings, held and pressed keys, prefabs, one frame a call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
	}

	public static class Input {
		public static bool GetKey(KeyCode key) { return Host.held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Host.pressed.Contains(key); }
	}

	/// <summary>
	/// Values are kept only in memory for the run, whereas Unity's PlayerPrefs are saved to disk
	/// and last between runs.
	/// </summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) { return ints.ContainsKey(key) ? ints[key] : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public class AsyncOperation {
		public bool isDone { get; internal set; }
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }
		// The level is loaded at the end of the frame.
		public static AsyncOperation LoadLevelAsync(int index) {
			Host.levelToLoad = index;
			return Host.loading = new AsyncOperation();
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class Host {
		// The build settings: one builder a level.
		public static readonly List<Action> levels = new List<Action>();
		public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		// The live objects of the level, in the order they were made.
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static int levelToLoad = -1;
		internal static AsyncOperation loading;
		static bool building;
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		class Timer {
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		// A prefab is kept out of the level: it gets no messages, and Instantiate makes a live copy of it.
		public static void MakePrefab(GameObject go) {
			go.prefab = true;
		}

		// The loaded objects go, the builder runs, then its objects wake as a loaded scene's do.
		public static void LoadLevel(int index) {
			// The old level's objects go without OnDisable or OnDestroy, both of which Unity sends
			// when a scene unloads.
			foreach (GameObject go in objects.ToArray()) {
				Kill(go);
			}
			timers.Clear();
			routines.Clear();
			toStart.Clear();
			touching.Clear();
			Application.loadedLevel = index;
			building = true;
			try {
				levels[index]();
			}
			finally {
				building = false;
			}
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null && go.activeInHierarchy) {
					Activation(go, true);
				}
			}
		}

		// One frame: pending Start calls, FixedUpdate, the physics step and triggers, due Invoke timers,
		// coroutines, Update, then a level load asked for during the frame.
		public static void Frame() {
			// Each frame lasts one fixed step times timeScale and runs FixedUpdate once, so
			// deltaTime is the same in Update and FixedUpdate; Unity measures real frame time and
			// runs FixedUpdate zero or more times a frame.
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in toStart.ToArray()) {
				if (b.destroyed || b.started) {
					toStart.Remove(b);
				}
				else if (b.isEnabled && b.gameObject.activeInHierarchy) {
					toStart.Remove(b);
					b.started = true;
					IEnumerator routine = Send(b, "Start") as IEnumerator;
					if (routine != null && routine.MoveNext()) {
						routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(b, routine));
					}
				}
			}
			Broadcast("FixedUpdate");
			List<Collider> colliders = LiveColliders();
			Physics.Step(colliders);
			Triggers(colliders);
			foreach (Timer t in timers.ToArray()) {
				if (t.owner.destroyed) {
					timers.Remove(t);
				}
				else if (timers.Contains(t) && Time.time + 1e-4f >= t.due) {
					if (t.repeat > 0f) {
						t.due += t.repeat;
					}
					else {
						timers.Remove(t);
					}
					Send(t.owner, t.method);
				}
			}
			// Coroutines step here, before Update, and any yielded value but an AsyncOperation
			// resumes on the next frame; Unity resumes a plain yield after Update and makes
			// WaitForSeconds and similar instructions wait.
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> r in routines.ToArray()) {
				AsyncOperation wait = r.Value.Current as AsyncOperation;
				if (r.Key.destroyed || !r.Key.gameObject.activeInHierarchy || (wait == null || wait.isDone) && !r.Value.MoveNext()) {
					routines.Remove(r);
				}
			}
			Broadcast("Update");
			if (levelToLoad >= 0) {
				int index = levelToLoad;
				levelToLoad = -1;
				LoadLevel(index);
				loading.isDone = true;
			}
			pressed.Clear();
		}

		static void Broadcast(string message) {
			foreach (GameObject go in objects.ToArray()) {
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.started && b.isEnabled && !b.destroyed && go.activeInHierarchy) {
						Send(b, message);
					}
				}
			}
		}

		// Calls a script's method by name, any access level; an exception is written to standard error.
		internal static object Send(MonoBehaviour b, string name, params object[] args) {
			string key = b.GetType().FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = b.GetType(); t != null && m == null; t = t.BaseType) {
					m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), x => x.Name == name);
				}
				methods[key] = m;
			}
			if (m == null) {
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++) {
				values[i] = i < args.Length ? args[i] : ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
			}
			try {
				return m.Invoke(b, values);
			}
			catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
				return null;
			}
		}

		// Awake (once, even for a disabled script) and OnEnable, or OnDisable, down the hierarchy.
		internal static void Activation(GameObject go, bool on) {
			if (building) {
				return;
			}
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && on && !b.awoken) {
					b.awoken = true;
					Send(b, "Awake");
				}
				if (b != null && b.isEnabled) {
					Toggled(b, on);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) {
					Activation(child.gameObject, on);
				}
			}
		}

		static void Toggled(MonoBehaviour b, bool on) {
			if (on && !b.started && !toStart.Contains(b)) {
				toStart.Add(b);
			}
			Send(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void Enabled(Behaviour c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !building && b.gameObject.activeInHierarchy) {
				if (!b.awoken) {
					b.awoken = true;
					Send(b, "Awake");
				}
				Toggled(b, b.isEnabled);
			}
		}

		/// <summary>
		/// Destruction takes effect at once and no OnDestroy is sent; Unity delays Destroy to the
		/// end of the frame and then calls OnDestroy.
		/// </summary>
		internal static void Destroy(Object o) {
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go != null) {
				if (go.activeInHierarchy) {
					Activation(go, false);
				}
				if (go.transform.parentValue != null) {
					go.transform.parentValue.children.Remove(go.transform);
				}
				Kill(go);
			}
			else if (c != null) {
				if (c is MonoBehaviour && ((MonoBehaviour)c).isEnabled && c.gameObject.activeInHierarchy) {
					Send((MonoBehaviour)c, "OnDisable");
				}
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		static void Kill(GameObject go) {
			foreach (Transform child in go.transform.children) {
				Kill(child.gameObject);
			}
			foreach (Component c in go.components) {
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static void AddTimer(MonoBehaviour owner, string method, float time, float repeat) {
			timers.Add(new Timer { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelTimers(MonoBehaviour owner, string method) {
			timers.RemoveAll(t => t.owner == owner && (method == null || t.method == method));
		}

		internal static Transform Root(Transform t) {
			return t.parentValue == null ? t : Root(t.parentValue);
		}

		internal static List<Collider> LiveColliders() {
			List<Collider> live = new List<Collider>();
			foreach (GameObject go in objects) {
				if (go.activeInHierarchy) {
					foreach (Component c in go.components) {
						if (c is Collider && ((Collider)c).isEnabled) {
							live.Add((Collider)c);
						}
					}
				}
			}
			return live;
		}

		// A trigger that starts or stops overlapping a collider of another hierarchy tells the scripts of both.
		static void Triggers(List<Collider> colliders) {
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			Vector3[] min = new Vector3[colliders.Count], max = new Vector3[colliders.Count];
			Transform[] roots = new Transform[colliders.Count];
			for (int i = 0; i < colliders.Count; i++) {
				colliders[i].Bounds(out min[i], out max[i]);
				roots[i] = Root(colliders[i].transform);
			}
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					// Overlap is tested on axis-aligned bounds and neither side needs a Rigidbody,
					// whereas Unity sends trigger messages only when at least one of the pair has
					// one.
					if ((colliders[i].isTrigger || colliders[j].isTrigger) && roots[i] != roots[j]
						&& min[i].x <= max[j].x && min[j].x <= max[i].x && min[i].y <= max[j].y && min[j].y <= max[i].y && min[i].z <= max[j].z && min[j].z <= max[i].z) {
						now.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
					}
				}
			}
			HashSet<KeyValuePair<Collider, Collider>> was = touching;
			touching = now;
			foreach (KeyValuePair<Collider, Collider> pair in now) {
				if (!was.Contains(pair)) {
					pair.Key.gameObject.SendMessage("OnTriggerEnter", pair.Value);
					pair.Value.gameObject.SendMessage("OnTriggerEnter", pair.Key);
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in was) {
				if (!now.Contains(pair) && colliders.Contains(pair.Key) && colliders.Contains(pair.Value)) {
					pair.Key.gameObject.SendMessage("OnTriggerExit", pair.Value);
					pair.Value.gameObject.SendMessage("OnTriggerExit", pair.Key);
				}
			}
		}

		// As Unity's serializer does for a loaded scene: serialized strings, arrays and lists are never null.
		internal static void SerializerDefaults(Component c) {
			foreach (FieldInfo f in Fields(c.GetType())) {
				if (f.GetValue(c) == null && f.FieldType == typeof(string)) {
					f.SetValue(c, "");
				}
				else if (f.GetValue(c) == null && f.FieldType.IsArray) {
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
				else if (f.GetValue(c) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) {
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			}
		}

		static IEnumerable<FieldInfo> Fields(Type type) {
			for (Type t = type; t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) {
						yield return f;
					}
				}
			}
		}

		// A copy of the hierarchy: serialized fields copied, references inside it pointing at the copies.
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					foreach (FieldInfo f in Fields(pair.Key.GetType())) {
						f.SetValue(pair.Value, Mapped(f.GetValue(pair.Key), map));
					}
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeInHierarchy) {
				Activation(copy, true);
			}
			return copy;
		}

		static GameObject CopyTree(GameObject go, Transform parent, Dictionary<Object, Object> map) {
			// The copy keeps the original's name, where Unity appends "(Clone)" to it.
			GameObject copy = new GameObject(go.name) { tag = go.tag, layer = go.layer, activeValue = go.activeValue };
			map[go] = copy;
			map[go.transform] = copy.transform;
			copy.transform.localPos = go.transform.localPos;
			copy.transform.localRot = go.transform.localRot;
			copy.transform.scale = go.transform.scale;
			copy.transform.parentValue = parent;
			if (parent != null) {
				parent.children.Add(copy.transform);
			}
			foreach (Component c in go.components) {
				if (!(c is Transform)) {
					Component n = (Component)Activator.CreateInstance(c.GetType());
					copy.Attach(n);
					map[c] = n;
				}
			}
			foreach (Transform child in go.transform.children) {
				CopyTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		static object Mapped(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			Array array = value as Array;
			IList list = value as IList;
			if (!ReferenceEquals(o, null)) {
				return map.ContainsKey(o) ? map[o] : o;
			}
			if (array != null) {
				Array n = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					n.SetValue(Mapped(array.GetValue(i), map), i);
				}
				return n;
			}
			if (list != null) {
				IList n = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					n.Add(Mapped(item, map));
				}
				return n;
			}
			return value;
		}
	}
}
