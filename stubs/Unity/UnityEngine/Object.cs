// Stand-in for UnityEngine.Object (Unity engine): the base of everything the engine owns.
// A destroyed Object compares equal to null and converts to false, as in Unity. Instantiate
// clones (see EngineHost.Clone), Destroy is done at the end of the frame, DestroyImmediate at once;
// an asset that Resources.Load gave is not destroyed (Unity's error is logged).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceID = 1;

		internal bool destroyed;
		internal bool destroyPending;
		internal bool loadedAsset;
		string objectName = "";
		readonly int instanceID;

		public Object()
		{
			instanceID = nextInstanceID++;
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value == null ? "" : value; }
		}

		public int GetInstanceID()
		{
			return instanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			// as Unity: another kind of object is never equal; a destroyed Object equals null and itself
			Object o = other as Object;
			if (ReferenceEquals(o, null) && other != null)
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return instanceID;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a);
			bool bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// A blank placeholder GameObject (a prefab that was never written) instantiated where the
		// caller casts the result to a component type gets that component, as the prefab would have.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			Object copy = EngineHost.Clone(original, null, false, Vector3.zero, Quaternion.identity);
			GameObject go = copy as GameObject;
			if (go != null && ((GameObject)original).isPlaceholder)
			{
				Type wanted = CallerCast.TypeAfterCall(MethodBase.GetCurrentMethod());
				if (wanted != null && typeof(Component).IsAssignableFrom(wanted))
				{
					Component c = go.GetComponent(wanted);
					return c != null ? c : EngineHost.AddPlaceholderComponent(go, wanted);
				}
			}
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			return EngineHost.Clone(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			return EngineHost.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj) || RefusedAsAsset(obj))
				return;
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj) || (!allowDestroyingAssets && RefusedAsAsset(obj)))
				return;
			EngineHost.DestroyNow(obj);
		}

		// As Unity: an asset that Resources.Load gave (a texture, a prefab with the objects and
		// components it holds) is not destroyed but logged as an error; the same asset is handed out
		// again. A script added to a loaded prefab at run time (it woke up, see
		// EngineHost.AddComponent) is not the asset's.
		static bool RefusedAsAsset(Object obj)
		{
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken)
					return false;
				go = c.gameObject;
			}
			if (go != null ? !IsLoadedPrefab(go) : !obj.loadedAsset)
				return false;
			Debug.LogError("Destroying assets is not permitted to avoid data loss.\nIf you really want to remove an asset use DestroyImmediate (theObject, true);");
			return true;
		}

		static bool IsLoadedPrefab(GameObject go)
		{
			if (!go.isAsset)
				return false;
			Transform root = go.transform;
			while (root.parent != null)
				root = root.parent;
			return root.gameObject.loadedAsset;
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target))
				return;
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null)
				go = c.gameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsAssignableFrom(typeof(GameObject)))
					found.Add(go);
				foreach (Component c in go.components)
				{
					if (c.destroyed || !type.IsInstanceOfType(c))
						continue;
					Behaviour b = c as Behaviour;
					if (b != null && !b.enabled)
						continue;
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
				result[i] = (T)all[i];
			return result;
		}
	}
}
