// Stand-in for the Unity engine: Object, the base of everything the engine owns; Destroy and Instantiate.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.name : objectName; }
			set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// False once destroyed, as Unity's "fake null" is.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(b, null)) return !a;
			if (ReferenceEquals(a, null)) return !b;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// Destroyed at the end of the current frame (or of the next frame when called between frames),
		// or once t seconds of scaled time have passed.
		public static void Destroy(Object obj, float t = 0f) { EngineHost.DestroyLater(obj, t); }

		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (!go) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.dontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	// Instantiate: copies a hierarchy with its components' fields the way Unity's serializer would,
	// pointing references inside the copied hierarchy at the copies.
	static class Cloner
	{
		static readonly object Skip = new object();
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			// A null or destroyed original logs an error and gives null in this stub, unlike
			// Unity, which throws an ArgumentException.
			if (!original)
			{
				Debug.LogError("The Object you want to instantiate is null.");
				return null;
			}
			GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
			if (source == null)
			{
				// Any other Object is copied field by field, so lists, arrays and other referenced
				// objects are shared with the original, unlike Unity, which gives the clone its
				// own copies of serialized fields.
				Object copy = original.ShallowCopy();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<Component>();
			GameObject root;
			EngineHost.deferDepth++;
			try
			{
				root = CopyStructure(source, map, pairs);
				foreach (Component c in pairs)
					CopyFields(c, (Component)map[c], map);
				root.name = source.name + "(Clone)";
				Transform t = root.transform, st = source.transform;
				if (parent != null)
					t.SetParent(parent, false);
				else
				{
					t.localPositionField = st.position;
					t.localRotationField = st.rotation;
					t.localScaleField = st.lossyScale;
				}
				if (placed)
				{
					t.position = position;
					t.rotation = rotation;
				}
			}
			finally { EngineHost.deferDepth--; }
			EngineHost.RefreshTree(root);
			return (Object)map[original];
		}

		static GameObject CopyStructure(GameObject source, Dictionary<object, object> map, List<Component> pairs)
		{
			var go = new GameObject(source.name);
			map[source] = go;
			go.activeSelfField = source.activeSelfField;
			go.layer = source.layer;
			go.tag = source.tag;
			Transform st = source.transform, t = go.transform;
			map[st] = t;
			t.localPositionField = st.localPositionField;
			t.localRotationField = st.localRotationField;
			t.localScaleField = st.localScaleField;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = go.AddComponent(c.GetType());
				if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabledField;
				map[c] = copy;
				pairs.Add(c);
			}
			foreach (Transform child in st.children)
			{
				GameObject childCopy = CopyStructure(child.gameObject, map, pairs);
				childCopy.transform.Attach(t);
			}
			return go;
		}

		// Engine base classes keep engine state; their fields are not copied (enabled is copied above).
		static bool IsEngineBase(System.Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (System.Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				if (IsEngineBase(t)) continue;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					// Private fields are copied whether or not they carry SerializeField, unlike
					// Unity, whose serializer copies only public fields and those marked with it.
					if (f.IsInitOnly || f.IsDefined(typeof(System.NonSerializedAttribute), false)) continue;
					object value = CopyValue(f.GetValue(source), map);
					if (value != Skip) f.SetValue(target, value);
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object uo) return map.TryGetValue(uo, out object mapped) ? mapped : uo;
			System.Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			// Delegates are copied, with targets inside the hierarchy pointed at their copies,
			// unlike Unity, which does not serialize delegates, so a clone keeps what its own
			// constructor set.
			if (v is System.Delegate d)
			{
				System.Delegate result = null;
				foreach (System.Delegate part in d.GetInvocationList())
				{
					bool retarget = part.Target is Object o && map.ContainsKey(o);
					result = System.Delegate.Combine(result, retarget ? System.Delegate.CreateDelegate(t, map[part.Target], part.Method) : part);
				}
				return result;
			}
			if (t.IsValueType)
			{
				// v is a fresh box from GetValue, so its fields can be replaced in place.
				if (t.Assembly != typeof(Object).Assembly)
					CopyFields(v, v, map);
				return v;
			}
			if (map.TryGetValue(v, out object done)) return done;
			if (v is System.Array array)
			{
				if (array.Rank != 1) return Skip;
				System.Array copy = System.Array.CreateInstance(t.GetElementType(), array.Length);
				map[v] = copy;
				for (int i = 0; i < array.Length; i++)
				{
					object item = CopyValue(array.GetValue(i), map);
					copy.SetValue(item == Skip ? array.GetValue(i) : item, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)System.Activator.CreateInstance(t);
				map[v] = copy;
				foreach (object element in (IList)v)
				{
					object item = CopyValue(element, map);
					copy.Add(item == Skip ? element : item);
				}
				return copy;
			}
			// Plain [Serializable] classes of the game and plug-ins are copied. Anything else is not
			// serialized: a field keeps the value the copy's own constructor gave it, while an item of
			// a list or array is shared with the original.
			if (!t.IsDefined(typeof(System.SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return Skip;
			object instance;
			try { instance = System.Activator.CreateInstance(t, true); }
			catch (System.MissingMethodException) { instance = RuntimeHelpers.GetUninitializedObject(t); }
			map[v] = instance;
			CopyFields(v, instance, map);
			return instance;
		}
	}
}
