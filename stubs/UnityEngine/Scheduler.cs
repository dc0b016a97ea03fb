// Stand-in for the Unity engine, written from the game's callers: coroutines (yield null, WaitForSeconds, WWW,
// AsyncOperation, a nested IEnumerator or Coroutine) and Invoke/InvokeRepeating, run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_WaitFrame;
		internal float m_WaitUntil;
		internal bool m_Done;
	}

	internal static class Scheduler
	{
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

		class InvokeEntry
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float time;
			internal float repeat;
		}

		internal static void Reset()
		{
			s_Coroutines.Clear();
			s_Invokes.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			// A null routine gives a Coroutine that is already finished and is never scheduled,
			// whereas Unity's StartCoroutine throws a NullReferenceException for a null routine.
			if (routine == null)
			{
				co.m_Done = true;
				return co;
			}
			co.m_Stack.Push(routine);
			// On an inactive or destroyed owner this logs the same error as Unity but still
			// returns a finished Coroutine, where Unity returns null.
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.m_Done = true;
				return co;
			}
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		// All coroutines of the script end (it was deactivated or destroyed).
		internal static void Stop(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.m_Owner == (object)owner)
					co.m_Done = true;
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.m_Done = true;
					break;
				}
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
						co.m_Done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.m_Stack.Push((IEnumerator)y);
					continue;
				}
				co.m_Wait = y;
				co.m_WaitFrame = Time.frameCount;
				if (y is WaitForSeconds)
					co.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
			s_Coroutines.Remove(co);
			// Whoever waits for this one goes on at once.
			foreach (Coroutine w in s_Coroutines.ToArray())
				if (w.m_Wait == (object)co && !w.m_Done)
					Step(w);
		}

		static bool Ready(Coroutine co)
		{
			object w = co.m_Wait;
			if (w is WaitForSeconds)
				return Time.time >= co.m_WaitUntil;
			if (w is WWW)
				return ((WWW)w).isDone;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			if (w is Coroutine)
				return ((Coroutine)w).m_Done;
			return Time.frameCount > co.m_WaitFrame;
		}

		// Once a frame, after Update: resume every coroutine whose wait is over.
		internal static void RunCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done)
					continue;
				if (co.m_Owner.m_Destroyed)
				{
					co.m_Done = true;
					s_Coroutines.Remove(co);
					continue;
				}
				if (Ready(co))
					Step(co);
			}
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.method = method;
			e.time = Time.time + delay;
			e.repeat = repeat;
			s_Invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		internal static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.owner.m_Destroyed)
				{
					s_Invokes.Remove(e);
					continue;
				}
				if (Time.time < e.time || !s_Invokes.Contains(e))
					continue;
				if (e.repeat > 0f)
					e.time += e.repeat;
				else
					s_Invokes.Remove(e);
				MethodInfo m = World.FindMethod(e.owner.GetType(), e.method, null);
				if (m == null || m.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
					continue;
				}
				World.Invoke(e.owner, m, null);
			}
		}
	}
}
