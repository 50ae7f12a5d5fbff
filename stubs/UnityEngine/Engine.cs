// Stands in for Unity's engine: the frame loop, messages, coroutines, scene loading and the
// host-side surface (Host) that the example and the tests drive it through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Pending { public MonoBehaviour owner; public string method; public Object obj; public float due; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Collider2D> colliders = new List<Collider2D>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static List<Pending> destroys = new List<Pending>();
		internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>();
		internal static HashSet<(int, int)> touching = new HashSet<(int, int)>();
		internal static List<GameObject> built = new List<GameObject>();
		internal static int building;
		internal static string activeScene = "", pendingScene;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Register(GameObject g)
		{
			objects.Add(g);
			if (building > 0) built.Add(g);
		}

		internal static IEnumerable<Object> FindAll(Type type)
			=> objects.Where(g => g.live && g.activeInHierarchy).SelectMany(g => g.components)
				.Where(c => !c.isDestroyed && type.IsInstanceOfType(c)).ToList();

		static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found)) return found;
			MethodInfo m = null;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name);
			return methods[(type, name)] = m;
		}

		// Calls a message by name, private or public; a script's exception is logged, as Unity does.
		internal static bool Send(MonoBehaviour mb, string name, params object[] args)
		{
			var m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			try { m.Invoke(mb, m.GetParameters().Length == args.Length ? args : null); }
			catch (TargetInvocationException e) { LogException(e.InnerException, mb, name); }
			return true;
		}

		internal static void LogException(Exception e, MonoBehaviour mb, string where)
			=> Debug.LogError($"{e.GetType().Name}: {e.Message} ({mb?.GetType().Name}.{where})");

		static IEnumerable<MonoBehaviour> Behaviours(GameObject g) => g.components.OfType<MonoBehaviour>().ToList();

		internal static void Awaken(GameObject g)
		{
			foreach (var mb in Behaviours(g))
			{
				if (mb.awoken || mb.isDestroyed || !g.activeInHierarchy) continue;
				mb.awoken = true;
				Send(mb, "Awake");
				if (mb.enabled && g.activeInHierarchy && !mb.isDestroyed) Send(mb, "OnEnable");
			}
		}

		internal static void Attach(GameObject g, Component c)
		{
			c.go = g;
			g.components.Add(c);
			if (c is Collider2D col) colliders.Add(col);
		}

		internal static void ComponentAdded(Component c)
		{
			if (building > 0) { if (!built.Contains(c.go)) built.Add(c.go); }
			else if (c is MonoBehaviour && c.go.live && c.go.activeInHierarchy) Awaken(c.go);
		}

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			if (building > 0 || !g.live) return;
			var previously = Behaviours(g).Where(mb => mb.awoken).ToList();
			if (nowActive) Awaken(g);
			foreach (var mb in previously)
			{
				if (!mb.enabled || mb.isDestroyed) continue;
				if (nowActive) Send(mb, "OnEnable");
				else { Send(mb, "OnDisable"); coroutines.RemoveAll(c => c.owner == mb); }
			}
		}

		internal static void Build(Action action)
		{
			building++;
			try { action(); }
			finally { building--; }
			if (building > 0) return;
			var list = built.ToList();
			built.Clear();
			foreach (var g in list)
				if (g.live && g.activeInHierarchy) Awaken(g);
		}

		internal static Object Clone(Object original, Action<Transform> place)
		{
			var map = new Dictionary<Object, Object>();
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null) throw new NotSupportedException("Instantiate of " + original?.GetType().Name);
			var pairs = new List<(Component, Component)>();
			var root = CloneTree(srcRoot, null, map, pairs);
			root.name = srcRoot.name + "(Clone)";
			foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
			if (place != null) place(root.transform);
			else if (srcRoot.transform.parent != null) root.transform.SetParent(srcRoot.transform.parent, false);
			if (building == 0 && root.live)
				foreach (var g in root.Subtree().ToList())
					if (g.activeInHierarchy) Awaken(g);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			if (!src.activeSelf) g.SetActive(false);
			if (src.transform is RectTransform) g.AddComponent<RectTransform>();
			var t = g.transform;
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			map[src] = g;
			map[src.transform] = t;
			foreach (var c in src.components.Skip(1))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(g, copy);
				if (c is Behaviour b) ((Behaviour)copy).enabledRaw = b.enabled;
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (var child in src.transform.children.ToList())
				CloneTree(child.gameObject, t, map, pairs);
			return g;
		}

		// Serialized fields (public or [SerializeField]) are copied, and every reference to an object
		// inside the original is pointed at its clone.
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case Array a:
					var arr = (Array)a.Clone();
					for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
					return arr;
				case IList list when v.GetType().IsGenericType:
					var copy = (IList)Activator.CreateInstance(v.GetType());
					foreach (var item in list) copy.Add(Remap(item, map));
					return copy;
				// A dictionary field is copied to the clone here, though Unity does not serialize
				// dictionaries, so in Unity a clone keeps whatever its own initializer made.
				case IDictionary _:
					return Activator.CreateInstance(v.GetType(), v);
				default: return v;
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (Object.IsNull(obj)) return;
			destroys.Add(new Pending { obj = obj, due = t > 0 ? Time.time + t : float.NegativeInfinity });
		}

		static void ProcessDestroys()
		{
			var due = destroys.Where(d => Time.time >= d.due).ToList();
			destroys.RemoveAll(due.Contains);
			foreach (var d in due) DestroyNow(d.obj);
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			if (o is GameObject g)
			{
				var tree = g.Subtree().ToList();
				foreach (var x in tree)
					foreach (var mb in Behaviours(x))
						SendDestroyMessages(mb);
				g.transform.parentT?.children.Remove(g.transform);
				foreach (var x in tree)
				{
					foreach (var c in x.components) Forget(c);
					x.isDestroyed = true;
					objects.Remove(x);
				}
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb) SendDestroyMessages(mb);
				c.go.components.Remove(c);
				Forget(c);
			}
			else o.isDestroyed = true;
		}

		static void SendDestroyMessages(MonoBehaviour mb)
		{
			if (!mb.awoken || mb.isDestroyed || !mb.go.live) return;
			if (mb.enabled && mb.go.activeInHierarchy) Send(mb, "OnDisable");
			Send(mb, "OnDestroy");
		}

		static void Forget(Component c)
		{
			c.isDestroyed = true;
			if (c is Collider2D col) colliders.Remove(col);
			if (c is MonoBehaviour mb)
			{
				coroutines.RemoveAll(x => x.owner == mb);
				invokes.RemoveAll(x => x.owner == mb);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, owner = owner };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e, co.owner, "coroutine"); more = false; }
			if (!more) { coroutines.Remove(co); return; }
			co.resumeFrame = Time.frameCount + 1;
			// Only WaitForSeconds is timed. Any other yielded value, including a nested coroutine,
			// resumes the next frame, whereas Unity waits for a yielded coroutine to finish.
			co.resumeTime = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : float.NegativeInfinity;
		}

		static List<MonoBehaviour> LiveBehaviours()
			=> objects.Where(g => g.live && g.activeInHierarchy).SelectMany(Behaviours).ToList();

		static bool Runs(MonoBehaviour mb) => !mb.isDestroyed && mb.enabled && mb.go.live && mb.go.activeInHierarchy;

		internal static void Frame(float dt)
		{
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.frameCount++;
			Input.down = Input.pressed;
			Input.pressed = new HashSet<string>();

			// Each frame sends only Start and Update, unlike Unity, which also sends FixedUpdate
			// and LateUpdate.
			foreach (var mb in LiveBehaviours())
				if (mb.awoken && !mb.started && Runs(mb)) { mb.started = true; Send(mb, "Start"); }

			// Bodies move once per frame by velocity times the scaled frame time, not at Unity's
			// fixed physics step.
			foreach (var rb in objects.Where(g => g.live && g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
				rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);

			Physics2D.Collide();
			Physics2D.Triggers();

			foreach (var mb in LiveBehaviours())
				if (mb.started && Runs(mb)) Send(mb, "Update");

			foreach (var co in coroutines.ToList())
				if (coroutines.Contains(co) && Time.frameCount >= co.resumeFrame && Time.time >= co.resumeTime) Step(co);

			foreach (var inv in invokes.Where(i => Time.time >= i.due).ToList())
			{
				invokes.Remove(inv);
				if (inv.owner.isDestroyed) continue;
				if (!Send(inv.owner, inv.method))
					Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called.");
			}

			ProcessDestroys();
			if (pendingScene != null) LoadNow(pendingScene);
		}

		internal static void LoadNow(string name)
		{
			pendingScene = null;
			int index = scenes.FindIndex(s => s.name == name);
			for (int pass = 0; pass < 8; pass++)
			{
				var roots = objects.Where(g => g.live && g.transform.parent == null && !g.kept).ToList();
				if (roots.Count == 0) break;
				foreach (var g in roots) DestroyNow(g);
			}
			touching.Clear();
			activeScene = name;
			Time.timeSinceLevelLoad = 0;
			Host.Print("[scene] " + name);
			Build(scenes[index].build);
			var scene = SceneManager.GetActiveScene();
			foreach (UnityEngine.Events.UnityAction<Scene, LoadSceneMode> handler in SceneManager.sceneLoaded?.GetInvocationList() ?? new Delegate[0])
			{
				try { handler(scene, LoadSceneMode.Single); }
				catch (Exception e) { LogException(e, handler.Target as MonoBehaviour, "sceneLoaded"); }
			}
			foreach (var mb in LiveBehaviours())
				if (mb.awoken && !mb.isDestroyed) Send(mb, "OnLevelWasLoaded", index);
			ProcessDestroys();
		}
	}

	/// <summary>
	/// The host's side of the stand-in: what Unity's player does around the scripts. The example
	/// and the tests register scenes and assets here, run frames and feed input.
	/// </summary>
	public static class Host
	{
		public static readonly List<string> Printed = new List<string>();
		public static bool QuitRequested;

		public static void Print(string line)
		{
			Printed.Add(line);
			Console.WriteLine(line);
		}

		public static void Reset()
		{
			foreach (var g in Engine.objects) { g.isDestroyed = true; foreach (var c in g.components) c.isDestroyed = true; }
			foreach (var list in Engine.resources.Values) foreach (var o in list) o.isDestroyed = true;
			Engine.objects.Clear(); Engine.colliders.Clear(); Engine.coroutines.Clear(); Engine.invokes.Clear();
			Engine.destroys.Clear(); Engine.scenes.Clear(); Engine.resources.Clear(); Engine.touching.Clear(); Engine.built.Clear();
			Engine.activeScene = ""; Engine.pendingScene = null;
			SceneManager.sceneLoaded = null;
			UnityEngine.EventSystems.EventSystem.all.Clear();
			Time.time = Time.timeSinceLevelLoad = Time.deltaTime = Time.unscaledDeltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.axes.Clear(); Input.pressed.Clear(); Input.down.Clear();
			Input.mousePosition = Vector3.zero;
			Random.rng = new System.Random(1);
			Application.runInBackground = true;
			QuitRequested = false;
			Printed.Clear();
		}

		public static void RegisterScene(string name, Action build) => Engine.scenes.Add((name, build));

		public static void RegisterResource(string path, Object asset)
		{
			if (!Engine.resources.TryGetValue(path, out var list)) Engine.resources[path] = list = new List<Object>();
			list.Add(asset);
		}

		/// <summary>A root object that lives outside every scene: no messages, never found.</summary>
		public static GameObject Prefab(string name) => new GameObject(name) { prefabRoot = true };

		/// <summary>Runs the action with Awake held back until it is done, as a scene file loads.</summary>
		public static void Build(Action action) => Engine.Build(action);

		public static void LoadScene(string name) => Engine.LoadNow(name);

		public static void Frame(float seconds) => Engine.Frame(seconds);

		public static void SetAxis(string name, float value) => Input.axes[name] = value;

		public static void Press(string button) => Input.pressed.Add(button);

		public static void PointerEnter(GameObject target)
		{
			foreach (var h in target.GetComponents<UnityEngine.EventSystems.IPointerEnterHandler>())
				h.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
		}

		public static void PointerExit(GameObject target)
		{
			foreach (var h in target.GetComponents<UnityEngine.EventSystems.IPointerExitHandler>())
				h.OnPointerExit(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
		}

		/// <summary>Live scene objects (kept ones included), in creation order.</summary>
		public static IEnumerable<GameObject> Objects => Engine.objects.Where(g => g.live).ToList();

		public static GameObject Find(string name)
			=> Engine.objects.FirstOrDefault(g => g.live && g.activeInHierarchy && g.name == name);
	}
}
