// Part of the Unity engine stand-in (no Unity counterpart): EngineHost's coroutines and Invoke
// timers. A coroutine runs at once up to its first yield (as StartCoroutine does in Unity), then
// resumes after Update in a later frame: yield null (or any other value) next frame;
// WaitForSeconds once Time.time has passed; WWW and AsyncOperation once isDone; a Coroutine once
// it has finished; WaitForEndOfFrame after the OnGUI passes. A yielded IEnumerator runs nested.
// Coroutines stop when their script is destroyed or its GameObject deactivated.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		sealed class InvokeTimer
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
			public float repeat;
			public bool cancelled;
		}

		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (mb.destroyed || mb.gameObject == null || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = mb;
			co.routine = routine;
			co.methodName = methodName;
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.lastStepFrame = Time.frames;
			while (!co.finished)
			{
				if (co.stack.Count == 0)
				{
					co.finished = true;
					break;
				}
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.finished = true;
					break;
				}
				if (co.finished)
					break;
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object yielded = top.Current;
				IEnumerator nested = yielded as IEnumerator;
				if (nested != null)
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitingOn = yielded;
				WaitForSeconds wait = yielded as WaitForSeconds;
				if (wait != null)
					co.resumeTime = Time.gameTime + wait.seconds;
				break;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitingOn;
			if (w is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || co.lastStepFrame == Time.frames)
				return false;
			if (w == null)
				return true;
			if (w is WaitForSeconds)
				return Time.gameTime >= co.resumeTime;
			if (w is WWW)
				return ((WWW)w).isDone;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			if (w is Coroutine)
				return ((Coroutine)w).finished;
			return true;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.finished && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy))
					co.finished = true;
				if (!co.finished && Ready(co, endOfFrame))
					Step(co);
			}
			coroutines.RemoveAll(delegate(Coroutine co) { return co.finished; });
		}

		internal static void StopCoroutines(MonoBehaviour mb, string methodName, IEnumerator routine, Coroutine which)
		{
			foreach (Coroutine co in coroutines)
			{
				if (co.owner != mb || co.finished)
					continue;
				if (methodName != null && co.methodName != methodName)
					continue;
				if (routine != null && co.routine != routine)
					continue;
				if (which != null && co != which)
					continue;
				co.finished = true;
			}
		}

		internal static void AddInvoke(MonoBehaviour mb, string methodName, float time, float repeatRate)
		{
			InvokeTimer t = new InvokeTimer();
			t.owner = mb;
			t.method = methodName;
			t.at = Time.gameTime + time;
			t.repeat = repeatRate;
			invokes.Add(t);
		}

		internal static void CancelInvoke(MonoBehaviour mb, string methodName)
		{
			foreach (InvokeTimer t in invokes)
			{
				if (t.owner == mb && (methodName == null || t.method == methodName))
					t.cancelled = true;
			}
			invokes.RemoveAll(delegate(InvokeTimer t) { return t.cancelled; });
		}

		internal static bool IsInvoking(MonoBehaviour mb, string methodName)
		{
			foreach (InvokeTimer t in invokes)
			{
				if (!t.cancelled && t.owner == mb && (methodName == null || t.method == methodName))
					return true;
			}
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeTimer t in invokes.ToArray())
			{
				if (t.cancelled)
					continue;
				if (t.owner.destroyed)
				{
					t.cancelled = true;
					continue;
				}
				if (Time.gameTime < t.at)
					continue;
				if (t.repeat > 0f)
					t.at += t.repeat;
				else
					t.cancelled = true;
				CallByName(t.owner, t.method, null, false);
			}
			invokes.RemoveAll(delegate(InvokeTimer t) { return t.cancelled; });
		}
	}
}
