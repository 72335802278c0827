// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of the game's scripts.
// EngineHost finds Awake/Start/Update/FixedUpdate/LateUpdate/OnGUI/OnEnable/OnDisable/OnDestroy
// on the subclass by reflection (any access level) and calls them from the frame loop.
// Coroutines are stepped by EngineHost.Frame; Invoke/InvokeRepeating call a method by name.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool onEnableCalled;
		internal int guiDepth;

		public bool useGUILayout = true;

		// UnityScript puts a script's top-level statements in Main(); the engine calls it right
		// after Start (see EngineHost.RunStarts). A script without such statements does nothing.
		public virtual void Main()
		{
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new ArgumentNullException("routine");
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = EngineHost.CallByName(this, methodName, value, true);
			IEnumerator routine = result as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return EngineHost.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			EngineHost.StopCoroutines(this, methodName, null, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineHost.StopCoroutines(this, null, routine, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineHost.StopCoroutines(this, null, null, routine);
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopCoroutines(this, null, null, null);
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineHost.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineHost.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return EngineHost.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineHost.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
