// Stand-in for the Unity engine, written from the game's callers: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour. A destroyed object compares equal to null and converts to false, as in Unity. Life-cycle methods
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are found by reflection at any visibility and
// called by the frame loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] string m_Name = "";

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		/// <summary>
		/// RuntimeHelpers.GetHashCode can give the same number for two different live objects, so
		/// these IDs and the hash codes built on them need not be unique, unlike Unity's instance
		/// IDs.
		/// </summary>
		internal int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == (o as Object) && (o == null || o is Object); }
		public override int GetHashCode() { return GetInstanceID(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Destroyed at the end of the frame, as Unity does.
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
				World.QueueDestroy(obj);
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			return World.Clone(original);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject root in World.Roots.ToArray())
				World.Collect(root, type, false, found);
			return found.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_InScene;
		[NonSerialized] internal bool m_Placeholder;
		[NonSerialized] internal bool m_DontDestroyOnLoad;
		[NonSerialized] public int layer;
		[NonSerialized] internal string m_Tag = "Untagged";

		public GameObject(string name) : this(name, true, true) { }

		internal GameObject(string name, bool inScene, bool active)
		{
			this.name = name;
			m_InScene = inScene;
			m_ActiveSelf = active;
			Transform tr = new Transform();
			tr.m_GameObject = this;
			m_Components.Add(tr);
			if (inScene)
				World.Roots.Add(this);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }
		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			World.ActiveChanged(this, was);
		}

		public Component AddComponent(string className)
		{
			Type t = World.FindType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: no script named '" + className + "'");
				return null;
			}
			return AddComponent(t);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type type) { return World.AddComponent(this, type, true); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		internal Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			// Where Unity returns null for a missing component, an object made as a placeholder
			// gets a new component of the requested type here, unless the type is abstract or not
			// a component.
			if (m_Placeholder && !m_Destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				return World.AddPlaceholderComponent(this, type);
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed)
					list.Add((T)(object)c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : (m_Placeholder ? GetComponent<T>() : default(T));
		}
		internal T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Object> found = new List<Object>();
			World.Collect(this, typeof(T), includeInactive, found);
			T[] r = new T[found.Count];
			for (int i = 0; i < r.Length; i++)
				r[i] = (T)(object)found[i];
			return r;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!World.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool got = false;
			foreach (GameObject go in World.Subtree(this, false))
				got |= World.Send(go, methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
		}

		// By name among active objects, or by path "a/b/c" from an active object named "a" ("/a/b": from a root). It makes
		// nothing: where nothing stands, null (even under a placeholder).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject root in World.Roots.ToArray())
			{
				if (root.m_Destroyed || !root.m_ActiveSelf)
					continue;
				foreach (GameObject go in fromRoot ? new GameObject[] { root } : World.Subtree(root, false))
				{
					if (go.name != parts[0])
						continue;
					if (parts.Length == 1)
						return go;
					Transform t = go.transform.Find(parts[1], false);
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }
		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set { if (m_GameObject != null) m_GameObject.name = value; }
		}
		public string tag
		{
			get { return m_GameObject.m_Tag; }
			// Any string is stored here, while Unity throws when the tag is not defined in the
			// project.
			set { m_GameObject.m_Tag = value; }
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }

		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public Animation animation { get { return m_GameObject.animation; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public ParticleSystem particleSystem { get { return m_GameObject.particleSystem; } }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour)
					World.EnabledChanged((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal bool m_OnEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine); }

		public void Invoke(string methodName, float time) { Scheduler.Invoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Scheduler.Invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Scheduler.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }
	}

	// Position, rotation and scale relative to the parent; world values are composed through the parents.
	public class Transform : Component, IEnumerable
	{
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		internal Vector3 lossyScale
		{
			get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; }
		}
		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value, Vector3.up); }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent != null ? m_Parent.TransformPoint(local) : local;
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = m_Parent != null ? m_Parent.InverseTransformPoint(p) : p;
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero)
				rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		// Setting the parent keeps the world position, rotation and (as far as it can) scale.
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value); }
		}
		void SetParent(Transform p)
		{
			if (p == m_Parent)
				return;
			for (Transform a = p; a != null; a = a.m_Parent)
				if (a == this)
					return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool was = m_GameObject.activeInHierarchy;
			World.Reparent(this, p);
			position = pos;
			rotation = rot;
			Vector3 ps = p != null ? p.lossyScale : Vector3.one;
			m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			World.ActiveChanged(m_GameObject, was);
		}

		internal Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}
		public int childCount { get { return m_Children.Count; } }
		public int GetChildCount() { return m_Children.Count; }
		// On a placeholder-made object, missing children up to index are made.
		public Transform GetChild(int index)
		{
			while (m_GameObject.m_Placeholder && !m_Destroyed && index >= m_Children.Count && index >= 0)
				Placeholders.MakeChild(m_GameObject, "Child_" + m_Children.Count);
			// An index out of range throws ArgumentOutOfRangeException from the list here, where
			// Unity throws a UnityException saying the transform child is out of bounds.
			return m_Children[index];
		}

		// A child by name or by path "a/b/c" (".." goes up). On a placeholder-made object a missing child is made, unless it
		// is a clone (a prefab holds none: only Instantiate makes one, as the guides look for a tip "GUITooltip_ItemBox(Clone)")
		public Transform Find(string name) { return Find(name, true); }
		internal Transform Find(string name, bool make)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
					continue;
				if (part == "..")
				{
					t = t.m_Parent;
					if (t == null)
						return null;
					continue;
				}
				Transform next = null;
				foreach (Transform c in t.m_Children)
					if (c.m_GameObject.name == part && !c.m_Destroyed)
					{
						next = c;
						break;
					}
				if (next == null && make && t.m_GameObject.m_Placeholder && !t.m_Destroyed && !part.EndsWith("(Clone)"))
					next = Placeholders.MakeChild(t.m_GameObject, part).transform;
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}
}
