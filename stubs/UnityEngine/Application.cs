// Stand-in for the Unity engine, written from the game's callers: Application (a desktop platform, the settings
// folder, scene loading, Quit), Screen, Debug, Resources (text assets from <output>/Resources, placeholders for the
// rest), WWW (http:// and file:// read in the background), AsyncOperation, AssetBundle, quality/render settings,
// Physics.Raycast against the box and sphere colliders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public static class Application
	{
		internal static string s_LoadedLevelName = "";

		// The desktop player of the machine it runs on.
		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows())
					return RuntimePlatform.WindowsPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		// UNITY_PERSISTENT_DATA_PATH when set, else ~/.game-client (the temp folder when there is no home).
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p))
				{
					string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
					p = Path.Combine(string.IsNullOrEmpty(home) ? Path.GetTempPath() : home, ".game-client");
				}
				Directory.CreateDirectory(p);
				return p;
			}
		}

		// The folder of the program.
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		// Loads at the end of the frame.
		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.QueueLoad(name, true); }

		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message)
		{
			lock (Engine.Errors)
				Engine.Errors.Add(Convert.ToString(message));
			Console.Error.WriteLine("Error: " + message);
		}
		internal static void LogException(Exception e) { LogError(e.ToString()); }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string m_Scene;
		internal bool m_Additive;
		internal float m_Progress;
		internal bool m_Done;

		public float progress { get { return m_Progress; } }
		public bool isDone { get { return m_Done; } }
	}

	public class TextAsset : Object
	{
		internal byte[] m_Bytes;

		public string text { get { return WWW.Decode(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
		internal static readonly string[] TextExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv" };

		// A text asset when <output>/Resources/<path>.txt (.xml, .bytes...) exists; otherwise a blank placeholder of
		// the type asked for (a GameObject, a prefab placeholder, when no type is given); null for a missing text.
		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			string key = path + "|" + (type != null ? type.FullName : "");
			Object o;
			if (s_Loaded.TryGetValue(key, out o) && o)
				return o;
			o = null;
			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = TextFile(path);
				if (file != null)
				{
					TextAsset t = new TextAsset();
					t.name = Path.GetFileName(path);
					t.m_Bytes = File.ReadAllBytes(file);
					o = t;
				}
			}
			if (o == null && type != typeof(TextAsset))
			{
				if (type == null || type == typeof(Object) || type == typeof(GameObject))
					o = Placeholders.MakePrefab(path);
				else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Component).IsAssignableFrom(type))
				{
					o = (Object)Activator.CreateInstance(type, true);
					o.name = Path.GetFileName(path);
				}
			}
			if (o != null)
				s_Loaded[key] = o;
			return o;
		}

		static string TextFile(string path)
		{
			string b = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
			foreach (string ext in TextExtensions)
				if (File.Exists(b + ext))
					return b + ext;
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Progress = 1f;
			op.m_Done = true;
			return op;
		}

		internal static void Reset() { s_Loaded.Clear(); }
	}

	// A bundle downloaded with WWW. The stand-in has no bundle format: a bundle holds the game's Resources by file name
	// (a text asset is the first <name>.txt/.xml/.bytes... found under <output>/Resources), the rest are placeholders.
	public class AssetBundle : Object
	{
		public Object Load(string name, Type type)
		{
			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
			{
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
				if (Directory.Exists(dir))
					foreach (string ext in Resources.TextExtensions)
						foreach (string file in Directory.EnumerateFiles(dir, name + ext, SearchOption.AllDirectories))
							return Resources.Load(Path.ChangeExtension(Path.GetRelativePath(dir, file), null).Replace('\\', '/'), typeof(TextAsset));
				if (type == typeof(TextAsset))
					return null;
			}
			return Resources.Load(name, type);
		}
	}

	// Reads an http:// (loopback) or file:// URL in the background; isDone once finished, then text/bytes or error.
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient();

		readonly string m_Url;
		volatile bool m_Done;
		byte[] m_Bytes;
		string m_Error;

		public WWW(string url)
		{
			m_Url = url;
			Task.Run(() => Fetch());
		}

		void Fetch()
		{
			try
			{
				if (m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string p = Uri.UnescapeDataString(m_Url.Substring(7));
					if (p.StartsWith("/") && p.Length > 2 && p[2] == ':')
						p = p.Substring(1);
					m_Bytes = File.ReadAllBytes(p);
				}
				else if (m_Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
				{
					using (HttpResponseMessage r = s_Http.GetAsync(m_Url).GetAwaiter().GetResult())
					{
						m_Bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						if (!r.IsSuccessStatusCode)
							m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				else
					m_Error = "unsupported URL: " + m_Url;
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			if (m_Bytes == null)
				m_Bytes = new byte[0];
			m_Done = true;
		}

		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done ? Decode(m_Bytes) : ""; } }
		public AssetBundle assetBundle { get { return m_Done && m_Error == null ? new AssetBundle() : null; } }

		internal static string Decode(byte[] b)
		{
			if (b == null)
				return "";
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return System.Text.Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}

		public void Dispose() { }
	}

	public static class QualitySettings
	{
		static int s_Level = 3;	// the stand-in's starting level

		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index) { s_Level = index; }
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public static class Physics
	{
		// No physics world beyond the colliders themselves: a ray hits the nearest enabled box or sphere collider of an
		// active object on one of the mask's layers, within the distance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				float t = c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 ? Hit(c, origin, direction) : -1f;
				if (t >= 0f && t <= distance && (hitInfo.collider == null || t < (hitInfo.point - origin).magnitude))
				{
					hitInfo.collider = c;
					hitInfo.point = origin + direction * t;
				}
			}
			return hitInfo.collider != null;
		}

		// how far along the ray it enters the collider (-1: it does not); a box in its object's space, a sphere in the world
		static float Hit(Collider c, Vector3 origin, Vector3 direction)
		{
			Transform tr = c.transform;
			Vector3 s = tr.lossyScale;
			if (c is SphereCollider)
			{
				float r = ((SphereCollider)c).radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				Vector3 o = origin - tr.position;
				float b = o.x * direction.x + o.y * direction.y + o.z * direction.z;
				float d = b * b - o.sqrMagnitude + r * r;
				return d < 0f ? -1f : Math.Max(0f, -b - (float)Math.Sqrt(d));
			}
			if (!(c is BoxCollider))
				return -1f;
			BoxCollider box = (BoxCollider)c;
			Vector3 lo = tr.InverseTransformPoint(origin) - box.center;
			Vector3 ld = tr.InverseTransformPoint(origin + direction) - box.center - lo;
			float[] from = { lo.x, lo.y, lo.z }, along = { ld.x, ld.y, ld.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
			float near = 0f, far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (along[i] == 0f)
				{
					if (Math.Abs(from[i]) > half[i])
						return -1f;
					continue;
				}
				float t1 = (-half[i] - from[i]) / along[i], t2 = (half[i] - from[i]) / along[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : -1f;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	// No Java VM on a desktop: calls do nothing and answer the type's default.
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		public T GetStatic<T>(string fieldName) { return default(T); }
	}

	public sealed class SerializeField : System.Attribute
	{
	}

	public sealed class ExecuteInEditMode : System.Attribute
	{
	}

	public sealed class AddComponentMenu : System.Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : System.Attribute
	{
		internal readonly Type m_Type0, m_Type1, m_Type2;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
			m_Type2 = requiredComponent3;
		}
	}
}
