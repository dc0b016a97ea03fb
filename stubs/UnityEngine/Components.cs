// Stand-in for the Unity engine, written from the game's callers: the built-in components and assets. Nothing is
// drawn, played or simulated: each holds the values the game sets. Camera rays use a plain pinhole camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class AnimationClip : Object
	{
	}

	public class GUIStyle
	{
	}

	// Immediate-mode GUI of debug screens (OnGUI, once a frame): nothing is drawn; the texts of a pass and their places
	// are kept (Engine.GUIText, GUIRects), and a button answers true in the pass after the host clicked a point inside it
	// (Engine.ClickGUI).
	public static class GUI
	{
		internal static Vector2? s_Click;
		internal static List<string> s_Drawn = new List<string>();
		internal static List<Rect> s_Rects = new List<Rect>();

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Draw(position, text);
			return s_Click.HasValue && s_Click.Value.x >= position.x && s_Click.Value.x < position.x + position.width
				&& s_Click.Value.y >= position.y && s_Click.Value.y < position.y + position.height;
		}
		public static void Box(Rect position, string text) { Draw(position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Draw(position, text); }

		static void Draw(Rect position, string text)
		{
			s_Drawn.Add(text);
			s_Rects.Add(position);
		}
	}

	public class Camera : Behaviour
	{
		const float fieldOfView = 60f;
		public int cullingMask = -1;

		// A ray from the camera through the screen point (pixels, origin bottom left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			float f = (Screen.height * 0.5f) / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f, f);
			return new Ray(transform.position, transform.rotation * local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = (Screen.height * 0.5f) / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (p.z == 0f)
				return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
			return new Vector3(Screen.width * 0.5f + p.x * f / p.z, Screen.height * 0.5f + p.y * f / p.z, p.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];

		public void SetVertexCount(int count) { Array.Resize(ref m_Positions, count); }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
	}

	public class Projector : Behaviour
	{
		public Material material;
		public float orthographicSize = 2f;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
	}

	public class ParticleSystem : Component
	{
		public float playbackSpeed = 1f;
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;

		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class AnimationState
	{
		public string name;
		public int layer;
		public float speed = 1f;
	}

	// Clips have no length here: a played clip is over at once (isPlaying stays false).
	public class Animation : Behaviour
	{
		public AnimationClip clip = new AnimationClip();
		[NonSerialized] Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				if (m_States == null)
					m_States = new Dictionary<string, AnimationState>();
				AnimationState s;
				if (!m_States.TryGetValue(name, out s))
				{
					s = new AnimationState();
					s.name = name;
					m_States[name] = s;
				}
				return s;
			}
		}

		public bool isPlaying { get { return false; } }
		public bool Play(string animation) { return true; }
		public void CrossFade(string animation) { }
		public void Stop() { }
	}
}
