// Stand-in for the Unity engine: GameObject, a named node of the hierarchy holding components.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool dontDestroyOnLoad;
		internal bool isAsset;
		readonly Transform transformField;

		/// <summary>
		/// Any int is kept, unlike Unity, which accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted, unlike Unity, which rejects a tag that is not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transformField = new Transform();
			transformField.gameObject = this;
			components.Add(transformField);
			EngineHost.roots.Add(transformField);
		}

		public Transform transform { get { return transformField; } }
		public bool activeSelf { get { return activeSelfField; } }

		// Prefab assets registered with the host are never active in the scene.
		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfField || destroyed) return false;
				Transform p = transformField.parentField;
				return p == null ? !isAsset : p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			activeSelfField = value;
			EngineHost.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Returns once Awake and OnEnable have run (unless the host is building a scene).
		public Component AddComponent(System.Type type)
		{
			if (type == typeof(Transform) || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent can't add a " + type.Name + ".");
				return null;
			}
			var c = (Component)System.Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b)
			{
				EngineHost.behaviours.Add(b);
				EngineHost.Refresh(b);
			}
			return c;
		}

		public Component GetComponent(System.Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T t) found.Add(t);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			return found.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children)
				CollectInChildren(child.gameObject, includeInactive, found);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// Calls the method of that name (private ones too) on every script of an active object.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					if (!(c is MonoBehaviour b) || b.destroyed) continue;
					MethodInfo m = EngineHost.FindMessageMethod(b.GetType(), methodName, value);
					if (m == null) continue;
					received = true;
					EngineHost.Call(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
