// Stand-in for the Unity engine's coroutines (UnityEngine): Coroutine, WaitForSeconds, WaitForEndOfFrame and the scheduler
// that resumes them after Update (null/0: next frame; WaitForSeconds; a nested Coroutine; WWW) and at the end of the frame.
// A coroutine stops with its object (destroyed or deactivated) or by StopCoroutine/StopAllCoroutines, not when disabled.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal int kind, frame;
		internal double until;
		internal WWW www;
		internal List<Coroutine> waiters;
		internal Coroutine() { }
	}

	internal static class Scheduler
	{
		const int NextFrame = 0, Seconds = 1, EndOfFrameKind = 2, Nested = 3, Request = 4;
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static bool inEndOfFrame;

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
			routines.Add(c);
			owner.routineCount++;
			Run(c);
			return c;
		}

		/// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
		static void Run(Coroutine c)
		{
			while (true)
			{
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { Host.LogException(e); more = false; }
				if (c.done) return;
				if (!more)
				{
					Finish(c);
					return;
				}
				object y = c.routine.Current;
				c.frame = Host.frame;
				if (y is WaitForSeconds)
				{
					c.kind = Seconds;
					c.until = Host.now + ((WaitForSeconds)y).seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					c.kind = EndOfFrameKind;
					if (inEndOfFrame) c.frame++;
				}
				else if (y is Coroutine)
				{
					Coroutine nested = (Coroutine)y;
					if (nested.done) continue;
					c.kind = Nested;
					(nested.waiters ?? (nested.waiters = new List<Coroutine>())).Add(c);
				}
				else if (y is WWW)
				{
					c.kind = Request;
					c.www = (WWW)y;
				}
				else c.kind = NextFrame;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.owner.routineCount--;
			if (c.waiters != null)
				foreach (Coroutine w in c.waiters)
					if (!w.done && w.kind == Nested) Run(w);
		}

		/// <summary>Stops the owner's coroutines that match (all when match is null).</summary>
		public static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			if (owner.routineCount == 0) return;
			foreach (Coroutine c in routines)
				if (!c.done && c.owner == (object)owner && (match == null || match(c)))
				{
					c.done = true;
					owner.routineCount--;
				}
		}

		public static void Resume()
		{
			int n = routines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = routines[i];
				if (c.done || c.frame >= Host.frame) continue;
				if (c.kind == Request) c.www.Wait();
				if (c.kind == NextFrame || c.kind == Seconds && Host.now + 1e-9 >= c.until || c.kind == Request && c.www.done) Run(c);
			}
		}

		public static void EndOfFrame()
		{
			inEndOfFrame = true;
			for (int i = 0; i < routines.Count; i++)
			{
				Coroutine c = routines[i];
				if (!c.done && c.kind == EndOfFrameKind && c.frame <= Host.frame) Run(c);
			}
			inEndOfFrame = false;
			routines.RemoveAll(c => c.done);
		}

		public static void Clear()
		{
			routines.Clear();
			inEndOfFrame = false;
		}
	}
}
