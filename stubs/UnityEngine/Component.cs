// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour with coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		/// <summary>
		/// Still readable after the component is destroyed, unlike Unity, where reading it then
		/// throws a MissingReferenceException.
		/// </summary>
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public bool CompareTag(string tag) { return gameObject.tag == tag; }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		// Enabling or disabling a script calls its OnEnable or OnDisable.
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (this is MonoBehaviour b) EngineHost.Refresh(b);
			}
		}

		public bool isActiveAndEnabled { get { return enabledField && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		// Runs the routine at once up to its first yield; it is resumed by the player loop.
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }

		/// <summary>
		/// Unity also lets StopCoroutine stop a routine started by name, but this stub has no
		/// StopCoroutine.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = EngineHost.FindMessageMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return EngineHost.StartRoutine(this, routine);
		}

		internal void StopWhere(System.Predicate<Coroutine> match)
		{
			foreach (Coroutine c in routines.ToArray())
				if (match(c)) c.done = true;
			routines.RemoveAll(c => c.done);
		}
	}

	public class YieldInstruction { }

	// A running coroutine; yielding one waits for it to finish.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object waitingOn;
		internal long resumeFrame;
		internal double resumeTime;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
