// Part of the Unity engine stand-in (no Unity counterpart): EngineHost's blank placeholders and
// Instantiate. No prefab or scene data exists, so a loaded asset is made blank the way Unity
// would deserialize an object with default values: for each serializable field (public or
// [SerializeField], not static, readonly or [NonSerialized]) left null by the constructor,
// strings become "", arrays empty, List<T> empty, [Serializable] plain classes constructed (and
// filled, up to 7 levels), textures blank 64x64 Texture2D placeholders, other engine assets blank,
// and GameObject / component fields blank placeholder objects on new child GameObjects named after
// the field, filled the same way up to MaxPlaceholderDepth levels. In scene objects made by
// CreateSceneObject a component field first takes an object of that type already in the scene,
// else a blank prefab asset (not in the scene, so it gets no messages). After the blank fill, a
// component's prefab values are applied from its view file (EngineHost.Views.cs).
// A blank placeholder GameObject (Resources.Load, a GameObject field, or a copy of one) gets the
// component it is asked for (GetComponent by type or name, or the cast after Instantiate), made
// blank on first ask: the prefab would have held it.
// Instantiate copies a hierarchy as Unity does: a new GameObject per node, each component a new
// instance whose serializable fields are copied (plain classes, arrays and lists deep; references
// into the original hierarchy re-pointed to the copy; other references kept), then Awake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static int MaxPlaceholderDepth = 6;
		const int MaxPlainDepth = 7;

		internal static Object CreateAsset(Type type, string name)
		{
			if (type == typeof(GameObject))
			{
				GameObject blank = new GameObject(name, true);
				blank.isPlaceholder = true;
				return blank;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract)
					return null;
				GameObject go = new GameObject(name, true);
				Component c = CreateComponent(go, type);
				FillSerializedFields(c, type, 0, go, false);
				return c;
			}
			Object asset = CreateBlank(type);
			if (asset != null)
				asset.name = name;
			return asset;
		}

		static Object CreateBlank(Type type)
		{
			if (type == typeof(Texture) || type == typeof(Texture2D))
				return new Texture2D(64, 64);
			if (type == typeof(Material))
				return new Material((Shader)null);
			if (type == typeof(Shader))
				return Shader.Find("Diffuse");
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) == null)
				return null;
			return (Object)Activator.CreateInstance(type, true);
		}

		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
				return false;
			if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0)
				return false;
			return IsSerializableType(f.FieldType, true);
		}

		static bool IsPlainSerializable(Type t)
		{
			if (t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t))
				return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System"))
				return false;
			return t.IsSerializable;
		}

		static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsValueType)
				return t.Namespace == "UnityEngine" || IsPlainSerializable(t);
			if (allowCollection && t.IsArray && t.GetArrayRank() == 1)
				return IsSerializableType(t.GetElementType(), false);
			if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(t.GetGenericArguments()[0], false);
			return IsPlainSerializable(t);
		}

		static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerializedField(f))
						fields.Add(f);
				}
			}
			return fields;
		}

		// depth: the placeholder level of the owning GameObject; plain classes count separately.
		static void FillSerializedFields(object target, Type type, int depth, GameObject owner, bool scene)
		{
			FillFields(target, type, depth, 0, owner, scene);
			if (target is Component)
				ApplyView((Component)target, type, depth);
		}

		static void FillFields(object target, Type type, int depth, int plainDepth, GameObject owner, bool scene)
		{
			foreach (FieldInfo f in SerializedFields(type))
			{
				Type ft = f.FieldType;
				if (ft.IsValueType)
					continue;
				object current = f.GetValue(target);
				if (current != null && !(current is Object && (Object)current == null))
				{
					// a plain class made by the constructor is deserialized into as well
					if (plainDepth < MaxPlainDepth && IsPlainSerializable(current.GetType()))
						FillFields(current, current.GetType(), depth, plainDepth + 1, owner, scene);
					continue;
				}
				object value = Blank(ft, f.Name, depth, plainDepth, owner, scene, target as Component);
				if (value != null)
					f.SetValue(target, value);
			}
		}

		static object Blank(Type ft, string fieldName, int depth, int plainDepth, GameObject owner, bool scene, Component self)
		{
			if (ft == typeof(string))
				return "";
			if (ft.IsArray)
				return Array.CreateInstance(ft.GetElementType(), 0);
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(ft);
			if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
			{
				if (scene)
				{
					Object existing = FindInScene(ft, self);
					if (existing != null)
						return existing;
				}
				if (depth >= MaxPlaceholderDepth || (ft != typeof(GameObject) && ft.IsAbstract))
					return null;
				// A scene object's field that finds nothing in the scene refers to a prefab: a blank
				// asset that gets no messages (its owner drives it, or instantiates it). Within a
				// prefab, a field refers to a part of it: a child that comes along when it is copied.
				GameObject child = new GameObject(fieldName, true);
				if (!scene)
					child.transform.SetParent(owner.transform, false);
				if (ft == typeof(GameObject))
				{
					child.isPlaceholder = true;
					return child;
				}
				Component c = CreateComponent(child, ft);
				FillSerializedFields(c, ft, depth + 1, child, false);
				return c;
			}
			if (typeof(Object).IsAssignableFrom(ft))
			{
				Object asset = CreateBlank(ft);
				if (asset != null && asset.name.Length == 0)
					asset.name = fieldName;
				return asset;
			}
			if (ft == typeof(GUIStyle) || ft == typeof(RectOffset) || ft == typeof(GUIContent) || ft == typeof(GUIStyleState))
				return Activator.CreateInstance(ft);
			if (IsPlainSerializable(ft) && plainDepth < MaxPlainDepth && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null)
			{
				object plain = Activator.CreateInstance(ft, true);
				FillFields(plain, ft, depth, plainDepth + 1, owner, scene);
				return plain;
			}
			return null;
		}

		internal static Component AddPlaceholderComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
				return null;
			Component c = CreateComponent(go, type);
			FillSerializedFields(c, type, 0, go, false);
			if (!go.isAsset)
			{
				MoveIntoScene(go);
				ActivateHierarchy(go);
			}
			return c;
		}

		static Object FindInScene(Type type, Component self)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (type == typeof(GameObject))
					continue;
				foreach (Component c in go.components)
				{
					if (c != self && !c.destroyed && type.IsInstanceOfType(c))
						return c;
				}
			}
			return null;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			GameObject root = original as GameObject;
			Component comp = original as Component;
			if (comp != null)
				root = comp.gameObject;
			if (root == null)
				return CloneAsset(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyNode(root, map, pairs);
			copy.name = root.name + "(Clone)";
			copy.isPlaceholder = root.isPlaceholder;
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
			if (parent != null)
				copy.transform.SetParent(parent, false);
			if (placed)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			MoveIntoScene(copy);
			ActivateHierarchy(copy);
			return map[original];
		}

		static Object CloneAsset(Object original)
		{
			Object copy;
			Texture2D tex = original as Texture2D;
			Material mat = original as Material;
			if (tex != null)
				copy = new Texture2D(tex.width, tex.height);
			else if (mat != null)
				copy = new Material(mat);
			else
			{
				copy = CreateBlank(original.GetType());
				if (copy == null)
					throw new ArgumentException("Cannot instantiate " + original.GetType().FullName);
				CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>(), 0);
			}
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// Makes the node and its children as assets (no script runs yet) with new components.
		static GameObject CopyNode(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, true);
			dst.tag = src.tag;
			dst.layer = src.layer;
			if (!src.activeSelf)
				dst.SetActive(false);
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component nc = CreateComponent(dst, c.GetType());
				if (nc == null)
					continue;
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)nc).selfEnabled = b.selfEnabled;
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in src.transform.ChildList())
			{
				GameObject cc = CopyNode(child.gameObject, map, pairs);
				cc.transform.SetParent(dst.transform, false);
			}
			return dst;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int plainDepth)
		{
			foreach (FieldInfo f in SerializedFields(type))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, plainDepth));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int plainDepth)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType)
				return value;
			if (t.IsArray)
			{
				Array a = (Array)value;
				Array b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					b.SetValue(CopyValue(a.GetValue(i), map, plainDepth), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList a = (IList)value;
				IList b = (IList)Activator.CreateInstance(t);
				foreach (object item in a)
					b.Add(CopyValue(item, map, plainDepth));
				return b;
			}
			if (value is GUIStyle)
				return new GUIStyle((GUIStyle)value);
			if (value is RectOffset)
				return ((RectOffset)value).Copy();
			if (value is GUIContent)
				return new GUIContent((GUIContent)value);
			if (value is GUIStyleState)
				return ((GUIStyleState)value).Copy();
			if (IsPlainSerializable(t) && plainDepth < MaxPlainDepth && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null)
			{
				object copy = Activator.CreateInstance(t, true);
				CopyFields(value, copy, t, map, plainDepth + 1);
				return copy;
			}
			return value;
		}
	}
}
