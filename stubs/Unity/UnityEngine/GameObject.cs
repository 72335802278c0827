// Stand-in for UnityEngine.GameObject (Unity engine): a named node holding a Transform and
// components. Scene objects run the MonoBehaviour calls from EngineHost.Frame; placeholder
// assets (Resources.Load, serialized prefab fields) are outside the scene until instantiated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool keepOnLoad;
		internal bool isPlaceholder;
		bool selfActive = true;
		Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			ownTransform = new Transform();
			ownTransform.owner = this;
			this.components.Add(ownTransform);
			EngineHost.Register(this);
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return selfActive; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !selfActive)
					return false;
				Transform p = ownTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (selfActive == value)
				return;
			bool was = activeInHierarchy;
			selfActive = value;
			bool now = activeInHierarchy;
			if (was != now)
				EngineHost.ActiveChanged(this, now);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in ownTransform.ChildList())
				child.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		public Renderer renderer
		{
			get { return GetComponent(typeof(Renderer)) as Renderer; }
		}

		public Camera camera
		{
			get { return GetComponent(typeof(Camera)) as Camera; }
		}

		/// <summary>
		/// A tag that is missing from the project's tag list simply compares unequal here, whereas
		/// Unity reports an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public Component AddComponent(Type componentType)
		{
			return EngineHost.AddComponent(this, componentType, false);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type t = EngineHost.FindComponentType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: no component type named " + className);
				return null;
			}
			return AddComponent(t);
		}

		// A blank placeholder (a prefab that was never written) has whatever component it is asked
		// for by type or name: the prefab would have held it. It is made (blank) on first ask.
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			}
			if (isPlaceholder && !destroyed)
			{
				// asked for a base class: the script the prefab's name names, when it is one
				Type named = EngineHost.FindComponentType(name);
				if (named != null && named != type && type.IsAssignableFrom(named))
					return EngineHost.AddPlaceholderComponent(this, named);
				return EngineHost.AddPlaceholderComponent(this, type);
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && EngineHost.TypeHasName(c.GetType(), type))
					return c;
			}
			if (isPlaceholder && !destroyed)
			{
				// the prefab holds no script of that name where the caller wants another kind
				// ("(Menu)GetComponent(name)" of a prefab whose script the name does not name)
				Type named = EngineHost.FindComponentType(type);
				Type wanted = CallerCast.TypeAfterCall(System.Reflection.MethodBase.GetCurrentMethod());
				if (named != null && wanted != null && !wanted.IsAssignableFrom(named))
					return null;
				return EngineHost.AddPlaceholderComponent(this, named);
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
					found.Add(c);
			}
			return found.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return ToArray<T>(GetComponents(typeof(T)));
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return ToArray<T>(GetComponentsInChildren(typeof(T), false));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return ToArray<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		/// <summary>
		/// Parents are searched whether they are active or not, whereas Unity's
		/// GetComponentInParent without includeInactive skips inactive GameObjects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = ownTransform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
					found.Add(c);
			}
			foreach (Transform child in ownTransform.ChildList())
				child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		static T[] ToArray<T>(Component[] found)
		{
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++)
				result[i] = (T)(object)found[i];
			return result;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (EngineHost.CallMessage(mb, methodName, value))
					received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// The options argument is ignored, and every object in the hierarchy is sent the message
		/// as DontRequireReceiver. Unity, given RequireReceiver, reports an error when nothing
		/// receives the message.
		/// </summary>
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (Transform child in ownTransform.ChildList())
				child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1])
					continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == path[i];
				}
				if (match && (!name.StartsWith("/") || t.parent == null))
					return go;
			}
			// a path into a placeholder (a prefab never written) finds the children asked of it
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (path.Length > 1 && go.activeInHierarchy && go.transform.parent == null && go.name == path[0])
				{
					Transform t = go.transform.Find(name.Trim('/').Substring(path[0].Length + 1));
					return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		/// <summary>
		/// A tag that was never defined gives an empty array here, whereas Unity throws for an
		/// undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (go.activeInHierarchy && go.tag == tag)
					found.Add(go);
			}
			return found.ToArray();
		}
	}
}
