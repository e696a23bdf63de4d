// Stand-in for the Unity engine's coroutines and yield instructions: a routine runs to its first
// yield at once, then resumes in the frame loop when what it waits for is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	internal static class Coroutines
	{
		internal enum Phase { FixedUpdate, Update, EndOfFrame }

		sealed class Routine
		{
			internal MonoBehaviour owner;
			internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			internal Coroutine handle = new Coroutine();
			internal object waitFor;
			internal int yieldFrame;
			internal float resumeAt;
		}

		static readonly List<Routine> sRoutines = new List<Routine>();

		internal static void Clear() { sRoutines.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var r = new Routine { owner = owner };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine '" + (name ?? "routine") + "' couldn't be started because the the game object '" + owner.name + "' is inactive!");
				// Unity logs this error and returns null. This stub instead returns a Coroutine
				// already marked done, so a routine that yields it waits only until the next
				// Update pass.
				r.handle.done = true;
				return r.handle;
			}
			r.stack.Push(routine);
			sRoutines.Add(r);
			Advance(r);
			return r.handle;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Routine r in sRoutines.ToArray())
				if (r.owner == (object)owner) Finish(r);
		}

		static void Finish(Routine r)
		{
			r.handle.done = true;
			sRoutines.Remove(r);
		}

		// Runs the routine until it yields something to wait for, or ends.
		static void Advance(Routine r)
		{
			while (r.stack.Count > 0)
			{
				IEnumerator top = r.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
					EngineHost.exceptions.Add(e);
					Finish(r);
					return;
				}
				if (r.handle.done) return;
				if (!moved) { r.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.waitFor = y;
				r.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
				return;
			}
			Finish(r);
		}

		static bool Ready(Routine r, Phase phase)
		{
			switch (r.waitFor)
			{
				case WaitForFixedUpdate _: return phase == Phase.FixedUpdate;
				case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
				case WaitForSeconds _: return phase == Phase.Update && Time.time >= r.resumeAt;
				case Coroutine c: return phase == Phase.Update && c.done;
				case AsyncOperation op: return phase == Phase.Update && op.isDone;
				case WWW www: return phase == Phase.Update && www.isDone;
				default: return phase == Phase.Update && Time.frameCount > r.yieldFrame;
			}
		}

		internal static void Resume(Phase phase)
		{
			foreach (Routine r in sRoutines.ToArray())
			{
				if (r.handle.done) continue;
				if (r.owner.destroyed) { Finish(r); continue; }
				if (Ready(r, phase)) Advance(r);
			}
		}
	}
}
