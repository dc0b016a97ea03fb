// Stand-in for the Unity engine, written from the game's callers: blank placeholders for the game's prefabs and
// scene objects, which are not part of the scripts. A placeholder is a GameObject carrying the game's script of its
// name; the empty serialized references of its scripts (public or [SerializeField] fields of type GameObject, a
// Component, or arrays of them) get blank child objects named after the field, with a component of the field's type.
// An array gets ArrayLength (9, or what the host sets in Engine.PlaceholderArrayLength, or for one field in
// Engine.PlaceholderArrayLengths["Type.field"], since a real prefab holds its own count) elements named "<field>_<i>": enough for the item rows, slots and tabs (GUIHeroList: 9) the screens
// fill. Children made this way get their own fields filled down to MaxDepth levels; deeper, what is asked for is
// made on demand (a real prefab would have held it): Transform.Find/FindChild make missing children but no clone (and GetChild(i)
// children "Child_<n>" up to i; GameObject.Find makes none), GetComponent(InChildren)<T> adds a T when T is concrete
// and none is there.
// Their null serialized strings are "", as Unity's serializer leaves a prefab's unset string.
using System;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		internal const int DefaultArrayLength = 9;
		internal static int ArrayLength = DefaultArrayLength;
		internal static readonly System.Collections.Generic.Dictionary<string, int> FieldArrayLengths = new System.Collections.Generic.Dictionary<string, int>();
		internal const int MaxDepth = 2;

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral)
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		// The asset behind Resources.Load(path) of a prefab: not in the scene, no life cycle until instantiated.
		internal static GameObject MakePrefab(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			GameObject go = new GameObject(name, false, true);
			go.m_Placeholder = true;
			// a prefab "GUIMessage_4" carries the script GUIMessage4
			Type t = World.FindType(name) ?? World.FindType(name.Replace("_", ""));
			if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t))
				Fill(World.AddComponent(go, t, false), 0);
			return go;
		}

		// A scene root: built inactive, filled, then activated (Awake, OnEnable).
		internal static GameObject MakeRoot(string name, Type[] scripts)
		{
			GameObject go = new GameObject(name, true, false);
			go.m_Placeholder = true;
			foreach (Type t in scripts)
				World.AddComponent(go, t, false);
			foreach (Component c in go.m_Components.ToArray())
				Fill(c, 0);
			go.SetActive(true);
			return go;
		}

		// A missing child asked for by Find on a placeholder.
		internal static GameObject MakeChild(GameObject parent, string name)
		{
			return Child(parent, name, null, MaxDepth);
		}

		static GameObject Child(GameObject parent, string name, Type component, int depth)
		{
			GameObject go = new GameObject(name, parent.m_InScene, false);
			go.m_Placeholder = true;
			World.Reparent(go.transform, parent.transform);
			go.transform.localPosition = Vector3.zero;
			if (component != null && component != typeof(Transform))
				Fill(World.AddComponent(go, component, false), depth);
			bool was = go.activeInHierarchy;
			go.m_ActiveSelf = true;
			World.ActiveChanged(go, was);
			return go;
		}

		static void Fill(Component c, int depth)
		{
			if (c is MonoBehaviour)
				FillFields((MonoBehaviour)c, depth);
		}

		internal static void FillFields(MonoBehaviour b, int depth)
		{
			for (Type t = b.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f) || f.GetValue(b) != null)
						continue;
					Type ft = f.FieldType;
					// Unity's serializer keeps no null string: a prefab's unset string is ""
					if (ft == typeof(string))
						f.SetValue(b, "");
					if (depth >= MaxDepth)
						continue;
					Component above = typeof(MonoBehaviour).IsAssignableFrom(ft) ? Above(b.m_GameObject, ft) : null;
					// A script the owner sits under (a screen's link back to its procedure) is that script.
					if (above != null)
						f.SetValue(b, above);
					// A blank of the owner's own type gets no fields of its own (no endless nesting).
					else if (IsReference(ft))
						f.SetValue(b, Blank(b.m_GameObject, f.Name, ft, ft == b.GetType() ? MaxDepth : depth + 1));
					else if (ft.IsArray && ft.GetArrayRank() == 1 && IsReference(ft.GetElementType()))
					{
						Type et = ft.GetElementType();
						int length;
						if (!FieldArrayLengths.TryGetValue(t.Name + "." + f.Name, out length))
							length = ArrayLength;
						Array a = Array.CreateInstance(et, length);
						for (int i = 0; i < length; i++)
							a.SetValue(Blank(b.m_GameObject, f.Name + "_" + i, et, et == b.GetType() ? MaxDepth : depth + 1), i);
						f.SetValue(b, a);
					}
				}
		}

		static Component Above(GameObject go, Type type)
		{
			for (Transform t = go.transform.parent; t != null; t = t.parent)
				foreach (Component c in t.gameObject.m_Components)
					if (type.IsInstanceOfType(c))
						return c;
			return null;
		}

		static bool IsReference(Type t)
		{
			return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
		}

		static object Blank(GameObject parent, string name, Type type, int depth)
		{
			GameObject go = Child(parent, name, type == typeof(GameObject) ? null : type, depth);
			if (type == typeof(GameObject))
				return go;
			return go.GetComponent(type);
		}
	}
}
