// Stands in for Unity's engine: objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool isDestroyed;
		string _name = "";
		public virtual string name { get => _name; set => _name = value; }

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
		public override int GetHashCode() => id;
		/// <summary>
		/// Returns the bare name, unlike Unity, which appends the type in parentheses, as in
		/// "Player (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() => name;

		public static void Destroy(Object obj, float t = 0) => Engine.ScheduleDestroy(obj, t);

		/// <summary>
		/// Marks the root of a child object as kept, whereas Unity keeps only root objects and
		/// warns for any other.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.kept = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
			=> (T)Engine.Clone(original, t => { t.position = position; t.rotation = rotation; });

		public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type) => Engine.FindAll(type).ToArray();
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool kept, prefabRoot;
		bool _active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { go = this });
			Engine.Register(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool isPrefab => transform.root.gameObject.prefabRoot;
		internal bool live => !isDestroyed && !isPrefab;

		public void SetActive(bool value)
		{
			if (_active == value) return;
			var before = Subtree().Select(g => (g, g.activeInHierarchy)).ToList();
			_active = value;
			foreach (var (g, was) in before)
				if (g.activeInHierarchy != was) Engine.ActiveChanged(g, !was);
		}

		internal IEnumerable<GameObject> Subtree()
		{
			yield return this;
			foreach (var c in transform.children.ToList())
				foreach (var g in c.gameObject.Subtree()) yield return g;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			if (type == typeof(RectTransform))
				return transform as RectTransform ?? ReplaceTransform();
			var c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			Engine.ComponentAdded(c);
			return c;
		}

		RectTransform ReplaceTransform()
		{
			var old = transform;
			var rt = new RectTransform { go = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale, parentT = old.parentT, children = old.children };
			if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
			foreach (var c in rt.children) c.parentT = rt;
			components[0] = rt;
			return rt;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.isDestroyed && type.IsInstanceOfType(c));
		public T[] GetComponents<T>() => components.Where(c => !c.isDestroyed && c is T).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		/// <summary>
		/// An unknown tag just gives an empty array, unlike Unity, which throws for a tag not
		/// defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
			=> Engine.objects.Where(g => g.live && g.activeInHierarchy && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>()
		{
			foreach (var g in go.Subtree())
				if (g.activeInHierarchy || g == go)
				{
					var c = g.GetComponent<T>();
					if (c != null) return c;
				}
			return default;
		}
		/// <summary>
		/// Inactive parents are searched too, unlike Unity's default, which returns components only
		/// from active objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy && go.live)
					Engine.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		internal bool enabledRaw { set => _enabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
		public void Invoke(string methodName, float time)
			=> Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.time + time });
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal int resumeFrame;
		internal float resumeTime = float.NegativeInfinity;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenu : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
