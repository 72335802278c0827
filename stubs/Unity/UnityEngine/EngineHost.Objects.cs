// Part of the Unity engine stand-in (no Unity counterpart): EngineHost's scene — the live
// GameObjects and scripts, the MonoBehaviour calls found by reflection (any access level, most
// derived first, as Unity does), activation, enabling and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		sealed class TimedDestroy
		{
			public Object target;
			public float at;
		}

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> startPending = new List<MonoBehaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<TimedDestroy> timedDestroys = new List<TimedDestroy>();
		static readonly List<GameObject> unfinishedSceneObjects = new List<GameObject>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
		static int loadingLevel;

		internal static void Register(GameObject go)
		{
			if (!go.isAsset)
				sceneObjects.Add(go);
		}

		internal static GameObject[] SceneObjects()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in sceneObjects)
			{
				if (!go.destroyed)
					live.Add(go);
			}
			return live.ToArray();
		}

		static MonoBehaviour[] Behaviours()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in behaviours)
			{
				if (!mb.destroyed)
					live.Add(mb);
			}
			return live.ToArray();
		}

		// ---- scene objects made by the Player ----

		public static GameObject CreateSceneObject(string name, params Type[] components)
		{
			GameObject go = new GameObject(name, true);
			// scenes are not written either: a root holds the children and components asked of it
			go.isPlaceholder = true;
			foreach (Type t in components)
				CreateComponent(go, t);
			unfinishedSceneObjects.Add(go);
			if (loadingLevel == 0)
				FinishSceneObjects();
			return go;
		}

		static void FinishSceneObjects()
		{
			List<GameObject> made = new List<GameObject>(unfinishedSceneObjects);
			unfinishedSceneObjects.Clear();
			foreach (GameObject go in made)
				MoveIntoScene(go);
			foreach (GameObject go in made)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is Transform))
						FillSerializedFields(c, c.GetType(), 0, go, true);
				}
			}
			foreach (GameObject go in made)
				ActivateHierarchy(go);
		}

		static void MoveIntoScene(GameObject go)
		{
			if (go.isAsset)
			{
				go.isAsset = false;
				sceneObjects.Add(go);
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !behaviours.Contains(mb))
						behaviours.Add(mb);
				}
			}
			foreach (Transform child in go.transform.ChildList())
				MoveIntoScene(child.gameObject);
		}

		// ---- components ----

		internal static Component AddComponent(GameObject go, Type type, bool unused)
		{
			Component c = CreateComponent(go, type);
			MonoBehaviour mb = c as MonoBehaviour;
			// the game uses most menu prefabs as loaded (MenuMgr); a script it adds to one at run
			// time (a widget animation) runs as on a scene object
			if (mb != null && go.isAsset && go.activeInHierarchy)
				behaviours.Add(mb);
			if (mb != null && go.activeInHierarchy)
				Awaken(mb);
			return c;
		}

		static Component CreateComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type))
				throw new ArgumentException("AddComponent requires a Component type: " + type);
			if (type == typeof(Transform))
				return go.transform;
			if (type.IsAbstract)
			{
				Debug.LogError("Cannot add component of abstract type " + type.FullName);
				return null;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			go.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.isAsset)
				behaviours.Add(mb);
			return c;
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed)
				return;
			mb.awoken = true;
			Send(mb, "Awake");
			if (!mb.destroyed && mb.selfEnabled && mb.gameObject.activeInHierarchy && !mb.onEnableCalled)
			{
				mb.onEnableCalled = true;
				Send(mb, "OnEnable");
			}
			if (!mb.started)
				startPending.Add(mb);
		}

		// Awake and OnEnable for every script of a newly made active hierarchy.
		static void ActivateHierarchy(GameObject go)
		{
			if (go.destroyed || go.isAsset || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					Awaken(mb);
			}
			foreach (Transform child in go.transform.ChildList())
				ActivateHierarchy(child.gameObject);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.isAsset || go.destroyed)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (nowActive)
				{
					if (!mb.awoken)
						Awaken(mb);
					else if (mb.selfEnabled && !mb.onEnableCalled)
					{
						mb.onEnableCalled = true;
						Send(mb, "OnEnable");
					}
				}
				else
				{
					StopCoroutines(mb, null, null, null);
					if (mb.onEnableCalled)
					{
						mb.onEnableCalled = false;
						Send(mb, "OnDisable");
					}
				}
			}
			foreach (Transform child in go.transform.ChildList())
			{
				if (child.gameObject.activeSelf)
					ActiveChanged(child.gameObject, nowActive);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.destroyed || !mb.awoken || mb.gameObject == null || !mb.gameObject.activeInHierarchy)
				return;
			if (mb.selfEnabled && !mb.onEnableCalled)
			{
				mb.onEnableCalled = true;
				Send(mb, "OnEnable");
			}
			else if (!mb.selfEnabled && mb.onEnableCalled)
			{
				mb.onEnableCalled = false;
				Send(mb, "OnDisable");
			}
		}

		static void RunStarts()
		{
			for (int round = 0; round < 10 && startPending.Count > 0; round++)
			{
				List<MonoBehaviour> batch = new List<MonoBehaviour>(startPending);
				startPending.Clear();
				bool ranAny = false;
				foreach (MonoBehaviour mb in batch)
				{
					if (mb.destroyed || mb.started)
						continue;
					if (!mb.isActiveAndEnabled)
					{
						startPending.Add(mb);
						continue;
					}
					mb.started = true;
					ranAny = true;
					Send(mb, "Start");
					if (!mb.destroyed)
						Send(mb, "Main");
				}
				if (!ranAny)
					break;
			}
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (delay > 0f)
			{
				TimedDestroy t = new TimedDestroy();
				t.target = obj;
				t.at = Time.gameTime + delay;
				timedDestroys.Add(t);
				return;
			}
			if (!obj.destroyPending)
			{
				obj.destroyPending = true;
				destroyQueue.Add(obj);
			}
		}

		static void FlushDestroys()
		{
			for (int i = timedDestroys.Count - 1; i >= 0; i--)
			{
				if (timedDestroys[i].at <= Time.gameTime)
				{
					QueueDestroy(timedDestroys[i].target, 0f);
					timedDestroys.RemoveAt(i);
				}
			}
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.ChildList())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is Transform))
						DestroyComponent(c);
				}
				go.transform.Detach();
				go.transform.destroyed = true;
				go.destroyed = true;
				sceneObjects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				DestroyComponent(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.onEnableCalled)
				{
					mb.onEnableCalled = false;
					Send(mb, "OnDisable");
				}
				if (mb.awoken)
					Send(mb, "OnDestroy");
				StopCoroutines(mb, null, null, null);
				CancelInvoke(mb, null);
				behaviours.Remove(mb);
				startPending.Remove(mb);
			}
			c.destroyed = true;
			if (c.owner != null)
				c.owner.components.Remove(c);
		}

		// ---- messages ----

		internal static MethodInfo FindMessage(Type type, string name, int parameters)
		{
			Dictionary<string, MethodInfo> known;
			if (!messageCache.TryGetValue(type, out known))
			{
				known = new Dictionary<string, MethodInfo>();
				messageCache[type] = known;
			}
			string key = parameters == 0 ? name : name + "/" + parameters;
			MethodInfo found;
			if (known.TryGetValue(key, out found))
				return found;
			found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
			}
			known[key] = found;
			return found;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args, out bool failed)
		{
			failed = false;
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				failed = true;
				Debug.LogException(e.InnerException != null ? e.InnerException : e);
			}
			catch (ArgumentException e)
			{
				failed = true;
				Debug.LogException(e);
			}
			return null;
		}

		// Calls a message if the script has it; an IEnumerator result runs as a coroutine.
		static bool Send(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMessage(mb.GetType(), name, args.Length);
			if (m == null)
				return false;
			bool failed;
			object result = Invoke(mb, m, args.Length == 0 ? null : args, out failed);
			IEnumerator routine = result as IEnumerator;
			// Here a message of any name that returns an IEnumerator runs as a coroutine; Unity
			// allows this for Start but logs a script error for a coroutine Update.
			if (routine != null && !mb.destroyed)
				StartCoroutine(mb, routine, name);
			return true;
		}

		static void CallAll(string name)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb.destroyed && mb.started && mb.isActiveAndEnabled && !DestroyPending(mb))
					Send(mb, name);
			}
		}

		// Whether a script's Destroy (of itself, its object or a parent) waits for the frame's
		// end: it gets no further Update, LateUpdate or OnGUI.
		internal static bool DestroyPending(MonoBehaviour mb)
		{
			if (mb.destroyPending)
				return true;
			for (Transform t = mb.transform; t != null; t = t.parent)
			{
				if (t.gameObject != null && t.gameObject.destroyPending)
					return true;
			}
			return false;
		}

		internal static bool CallMessage(MonoBehaviour mb, string name, object value)
		{
			if (value != null && FindMessage(mb.GetType(), name, 1) != null)
				return Send(mb, name, value);
			return Send(mb, name);
		}

		internal static object CallByName(MonoBehaviour mb, string name, object value, bool withValue)
		{
			MethodInfo m = null;
			if (withValue && value != null)
				m = FindMessage(mb.GetType(), name, 1);
			if (m == null)
				m = FindMessage(mb.GetType(), name, 0);
			if (m == null)
			{
				Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist.");
				return null;
			}
			bool failed;
			return Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null, out failed);
		}

		// ---- component types by name ----

		internal static bool TypeHasName(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				if (t.Name == name || t.FullName == name)
					return true;
			}
			return false;
		}

		internal static Type FindComponentType(string name)
		{
			Type found;
			if (componentTypes.TryGetValue(name, out found))
				return found;
			found = null;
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
				foreach (Type t in types)
				{
					if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
						continue;
					if (t.FullName == name)
					{
						found = t;
						break;
					}
					if (t.Name == name && (found == null || t.Namespace == null))
						found = t;
				}
				if (found != null && found.FullName == name)
					break;
			}
			componentTypes[name] = found;
			return found;
		}
	}
}
