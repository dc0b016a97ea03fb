// Stand-in for the Unity engine, written from the game's callers: the objects of the running world, their life cycle,
// messages, destruction, cloning (Instantiate) and the blank placeholders that stand for the game's missing prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> Roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();

		internal static void Reset()
		{
			// the world goes as a scene does: its scripts see OnDisable and OnDestroy (and drop what they registered)
			foreach (GameObject root in Roots.ToArray())
				DestroyNow(root);
			foreach (GameObject root in Roots.ToArray())
				foreach (GameObject go in Subtree(root, true))
				{
					go.m_Destroyed = true;
					foreach (Component c in go.m_Components)
						c.m_Destroyed = true;
				}
			Roots.Clear();
			Behaviours.Clear();
			s_DestroyQueue.Clear();
		}

		// ---- hierarchy ----

		internal static IEnumerable<GameObject> Subtree(GameObject go, bool includeInactive)
		{
			if (go.m_Destroyed || (!includeInactive && !go.m_ActiveSelf))
				yield break;
			yield return go;
			foreach (Transform c in go.transform.m_Children.ToArray())
				foreach (GameObject g in Subtree(c.m_GameObject, includeInactive))
					yield return g;
		}

		// The object and those below it whose own activeSelf is set: the ones whose activeInHierarchy follows it.
		static IEnumerable<GameObject> Below(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.m_Children.ToArray())
				if (c.m_GameObject.m_ActiveSelf && !c.m_Destroyed)
					foreach (GameObject g in Below(c.m_GameObject))
						yield return g;
		}

		internal static void Collect(GameObject go, Type type, bool includeInactive, List<Object> found)
		{
			if (type == typeof(GameObject))
			{
				foreach (GameObject g in Subtree(go, includeInactive))
					found.Add(g);
				return;
			}
			foreach (GameObject g in Subtree(go, includeInactive))
				foreach (Component c in g.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed)
						found.Add(c);
		}

		internal static void Reparent(Transform t, Transform p)
		{
			GameObject go = t.m_GameObject;
			if (t.m_Parent != null)
				t.m_Parent.m_Children.Remove(t);
			else
				Roots.Remove(go);
			t.m_Parent = p;
			if (p != null)
				p.m_Children.Add(t);
			else if (go.m_InScene && !go.m_Destroyed)
				Roots.Add(go);
		}

		// ---- life cycle ----

		internal static Component AddComponent(GameObject go, Type type, bool run)
		{
			return AddComponent(go, type, run, true);
		}

		// With 'required', the components named by [RequireComponent] come first when missing.
		static Component AddComponent(GameObject go, Type type, bool run, bool required)
		{
			if (go.m_Destroyed)
				return null;
			if (type == typeof(Transform))
				return go.transform;
			if (required)
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
						if (req != null && !req.IsAbstract && !Has(go, req))
							AddComponent(go, req, run, true);
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is MonoBehaviour && go.m_InScene)
			{
				Behaviours.Add((MonoBehaviour)c);
				if (run && go.activeInHierarchy)
					Activate((MonoBehaviour)c);
			}
			return c;
		}

		static bool Has(GameObject go, Type t)
		{
			foreach (Component c in go.m_Components)
				if (t.IsInstanceOfType(c))
					return true;
			return false;
		}

		internal static Component AddPlaceholderComponent(GameObject go, Type type)
		{
			Component c = AddComponent(go, type, false);
			if (c is MonoBehaviour)
				Placeholders.FillFields((MonoBehaviour)c, 0);
			if (c is MonoBehaviour && go.m_InScene && go.activeInHierarchy)
				Activate((MonoBehaviour)c);
			return c;
		}

		static void Activate(MonoBehaviour b)
		{
			if (b.m_Destroyed)
				return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
			{
				b.m_OnEnableCalled = true;
				Call(b, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour b)
		{
			Scheduler.Stop(b);
			if (b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = false;
				Call(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (!b.m_GameObject.m_InScene || b.m_Destroyed || !b.m_GameObject.activeInHierarchy)
				return;
			if (b.enabled)
				Activate(b);
			else if (b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = false;
				Call(b, "OnDisable");
			}
		}

		// Called after go.activeSelf or its parent changed; 'was' is its activeInHierarchy before.
		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now || !go.m_InScene || go.m_Destroyed)
				return;
			foreach (GameObject g in Below(go))
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.m_Destroyed || g.activeInHierarchy != now)
						continue;
					if (now)
						Activate(b);
					else
						Deactivate(b);
				}
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object o)
		{
			s_DestroyQueue.Add(o);
		}

		internal static void ProcessDestroyQueue()
		{
			Object[] due = s_DestroyQueue.ToArray();
			s_DestroyQueue.Clear();
			foreach (Object o in due)
				DestroyNow(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.m_Destroyed)
				return;
			if (o is GameObject)
			{
				GameObject go = (GameObject)o;
				List<GameObject> all = new List<GameObject>(Subtree(go, true));
				if (go.m_InScene)
				{
					foreach (GameObject g in all)
						foreach (Component c in g.m_Components.ToArray())
							if (c is MonoBehaviour)
								Deactivate((MonoBehaviour)c);
					foreach (GameObject g in all)
						foreach (Component c in g.m_Components.ToArray())
							if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken)
								Call((MonoBehaviour)c, "OnDestroy");
				}
				Reparent(go.transform, null);
				Roots.Remove(go);
				foreach (GameObject g in all)
				{
					g.m_Destroyed = true;
					foreach (Component c in g.m_Components)
					{
						c.m_Destroyed = true;
						if (c is MonoBehaviour)
							Behaviours.Remove((MonoBehaviour)c);
					}
				}
			}
			else if (o is Component)
			{
				Component c = (Component)o;
				if (c is Transform)
				{
					Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject.");
					return;
				}
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && c.m_GameObject.m_InScene)
				{
					Deactivate(b);
					if (b.m_Awoken)
						Call(b, "OnDestroy");
					Behaviours.Remove(b);
				}
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else
				o.m_Destroyed = true;
		}

		// ---- reflection: life-cycle methods and messages ----

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		// A method of that name, any visibility: with a value, one parameter that takes it, else none; without a value,
		// none, else one parameter that takes null.
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo zero = null, one = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
						one = m;
					else if (ps.Length == 0)
						zero = m;
				}
				MethodInfo found = value != null ? one ?? zero : zero ?? one;
				if (found != null)
					return found;
			}
			return null;
		}

		static MethodInfo LifeCycleMethod(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (!s_Methods.TryGetValue(key, out m))
			{
				m = null;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				s_Methods[key] = m;
			}
			return m;
		}

		internal static bool HasMethod(MonoBehaviour b, string name) { return LifeCycleMethod(b.GetType(), name) != null; }

		internal static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = LifeCycleMethod(b.GetType(), name);
			if (m == null)
				return;
			object r = Invoke(b, m, null);
			if (r is IEnumerator && !b.m_Destroyed)
				Scheduler.Start(b, (IEnumerator)r);
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// SendMessage: every script of an active object with such a method gets the call.
		internal static bool Send(GameObject go, string name, object value)
		{
			if (go.m_Destroyed || !go.activeInHierarchy)
				return false;
			bool got = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed)
					continue;
				MethodInfo m = FindMethod(c.GetType(), name, value);
				if (m == null)
					continue;
				got = true;
				object r = Invoke(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
				if (r is IEnumerator)
					Scheduler.Start((MonoBehaviour)c, (IEnumerator)r);
			}
			return got;
		}

		// ---- types by name (AddComponent(string), placeholders) ----

		static Dictionary<string, Type> s_Types;

		internal static Type FindType(string name)
		{
			Type t;
			if (s_Types != null && s_Types.TryGetValue(name, out t))
				return t;
			s_Types = new Dictionary<string, Type>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type x in types)
					if (x != null && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition)
						if (!s_Types.ContainsKey(x.Name) || x.Namespace == null)
							s_Types[x.Name] = x;
			}
			s_Types.TryGetValue(name, out t);
			return t;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original)
		{
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject copy = (GameObject)Clone(c.m_GameObject);
				return copy.m_Components[c.m_GameObject.m_Components.IndexOf(c)];
			}
			if (!(original is GameObject))
			{
				Object o = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, o, null);
				o.m_Destroyed = false;
				o.name = original.name + "(Clone)";
				return o;
			}
			GameObject src = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && p.Value != null)
					CopyFields(p.Key, p.Value, map);
			root.m_ActiveSelf = src.m_ActiveSelf;
			ActiveChanged(root, false);
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, true, parent != null ? src.m_ActiveSelf : false);
			go.layer = src.layer;
			go.m_Tag = src.m_Tag;
			go.m_Placeholder = src.m_Placeholder;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null)
				Reparent(go.transform, parent);
			foreach (Component c in src.m_Components)
				if (!(c is Transform) && !c.m_Destroyed)
					map[c] = AddComponent(go, c.GetType(), false, false);
			foreach (Transform child in src.transform.m_Children)
				if (!child.m_Destroyed)
					CloneTree(child.m_GameObject, go.transform, map);
			return go;
		}

		// Fields of the stand-in's own types are copied whole; the game's scripts' serialized fields (public or
		// [SerializeField]) are copied, references into the cloned hierarchy pointing at the clones.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(World).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
						continue;
					if (!engine && !Placeholders.IsSerialized(f))
						continue;
					object v = f.GetValue(from);
					if (engine || IsCopyable(f.FieldType))
						f.SetValue(to, Remap(v, map));
				}
			}
		}

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static bool IsCopyable(Type t)
		{
			// Any value type counts as copyable here, while Unity's Instantiate copies a custom
			// struct field only when the struct is marked [Serializable].
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return IsCopyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsCopyable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v == null)
				return null;
			if (v is Object)
			{
				Object o;
				return map != null && map.TryGetValue((Object)v, out o) ? o : v;
			}
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++)
					a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v)
					l.Add(Remap(e, map));
				return l;
			}
			if (!v.GetType().IsValueType && !(v is string))
				return s_MemberwiseClone.Invoke(v, null);
			return v;
		}
	}
}
