// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour with coroutines and Invoke.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public bool CompareTag(string tag) { return gameObject.tag == tag; }
		public Component GetComponent(System.Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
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
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine, null, false); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = EngineHost.FindMessageMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return EngineHost.StartRoutine(this, routine, methodName, false);
		}

		public void StopCoroutine(IEnumerator routine) { StopWhere(c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { StopWhere(c => c == routine); }
		public void StopCoroutine(string methodName) { StopWhere(c => c.methodName == methodName); }
		public void StopAllCoroutines() { StopWhere(c => !c.isInvoke); }

		public void Invoke(string methodName, float time) { StartInvoke(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { StartInvoke(methodName, time, repeatRate); }
		public void CancelInvoke() { StopWhere(c => c.isInvoke); }
		public void CancelInvoke(string methodName) { StopWhere(c => c.isInvoke && c.methodName == methodName); }
		public bool IsInvoking(string methodName) { return routines.Exists(c => c.isInvoke && !c.done && c.methodName == methodName); }

		void StartInvoke(string methodName, float time, float repeatRate)
		{
			MethodInfo m = EngineHost.FindMessageMethod(GetType(), methodName, null);
			if (m == null || m.GetParameters().Length != 0)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			EngineHost.StartRoutine(this, InvokeRoutine(m, time, repeatRate), methodName, true);
		}

		IEnumerator InvokeRoutine(MethodInfo m, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			while (true)
			{
				EngineHost.Call(this, m, null);
				if (repeatRate < 0f) yield break;
				yield return new WaitForSeconds(repeatRate);
			}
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
		internal string methodName;
		internal bool done, isInvoke;
		internal object waitingOn;
		internal long resumeFrame;
		internal double resumeTime;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
