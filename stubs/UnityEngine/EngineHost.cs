// Stand-in for the Unity engine: the player loop and the host's handle on it (scenes, resources,
// frames, focus and quit). Lifecycle methods are found by reflection, private ones too.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Frames a second the device manages.
		public static float FrameRate = 60f;

		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static int deferDepth;
		static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		static bool inFrame, inEndOfFrame;

		public static void RegisterScene(string name, System.Action build) { scenes[name] = build; }

		// A prefab for Resources: a GameObject registered here leaves the scene (it is never active,
		// survives scene loads and is what Instantiate copies).
		public static void RegisterResource(string name, Object asset)
		{
			resources[name] = asset;
			GameObject go = asset is Component c ? c.gameObject : asset as GameObject;
			if (go != null)
			{
				go.transform.root.gameObject.isAsset = true;
				RefreshTree(go.transform.root.gameObject);
			}
		}

		// Loads a scene at once: the old scene's objects (but those kept with DontDestroyOnLoad) are
		// destroyed, the builder runs, then Awake and OnEnable for every new script; Start comes on its
		// first frame.
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out System.Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (Transform t in roots.ToArray())
			{
				GameObject go = t.gameObject;
				if (!go.isAsset && !go.dontDestroyOnLoad) DestroyNow(go);
			}
			deferDepth++;
			try { build(); }
			finally { deferDepth--; }
			foreach (MonoBehaviour b in behaviours.ToArray()) Refresh(b);
			foreach (GameObject go in new List<GameObject>(AllObjects()))
				foreach (AudioSource a in go.GetComponents<AudioSource>()) a.RefreshPlayOnAwake();
		}

		public static void Frame()
		{
			inFrame = true;
			float unscaled = 1f / FrameRate;
			Time.frameCount++;
			Time.unscaledDeltaTime = unscaled;
			Time.unscaledTimeD += unscaled;
			Time.deltaTimeField = System.Math.Min(unscaled, Time.maximumDeltaTime) * Time.timeScale;
			Time.timeD += Time.deltaTimeField;

			AdvanceLoads();
			RunStarts();
			while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6)
			{
				Time.fixedTimeD += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				CallAll(m => m.FixedUpdate, true);
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			RunStarts();
			CallAll(m => m.Update, true);
			RunCoroutines(false);
			CallAll(m => m.LateUpdate, true);
			inEndOfFrame = true;
			RunCoroutines(true);
			inEndOfFrame = false;
			RunDestroys();
			behaviours.RemoveAll(b => b.destroyed);
			inFrame = false;
		}

		// Runs frames at FrameRate until that many seconds of unscaled time have passed.
		public static void Run(float seconds)
		{
			for (double elapsed = 0; elapsed < seconds - 1e-6; elapsed += 1.0 / FrameRate) Frame();
		}

		// Every live GameObject in hierarchy order: roots in order, each followed depth-first by its children.
		public static IEnumerable<GameObject> AllObjects()
		{
			var all = new List<GameObject>();
			foreach (Transform t in roots)
				if (!t.gameObject.isAsset && !t.destroyed) Collect(t, all);
			return all;
		}

		static void Collect(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (Transform child in t.children) Collect(child, all);
		}

		public static GameObject FindActive(string name)
		{
			foreach (GameObject go in AllObjects())
				if (go.activeInHierarchy && go.name == name) return go;
			return null;
		}

		public static void SetFocus(bool focus) { CallAll(m => m.OnApplicationFocus, false, focus); }

		public static void Quit() { CallAll(m => m.OnApplicationQuit, false); }

		// For tests: destroys everything and puts the engine's static state back to its defaults
		// (Application.persistentDataPath stays as the host set it; saved PlayerPrefs stay in their file).
		public static void Reset()
		{
			foreach (Transform t in roots.ToArray()) DestroyNow(t.gameObject);
			pendingDestroys.Clear();
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			loads.Clear();
			scenes.Clear();
			resources.Clear();
			deferDepth = 0;
			inFrame = inEndOfFrame = false;
			FrameRate = 60f;
			Time.ResetState();
			Application.ResetState();
			Screen.ResetState();
			Input.acceleration = Input.DefaultAcceleration;
			QualitySettings.ResetState();
			LayerMask.ResetState();
			PlayerPrefs.ResetState();
			Random.InitState(0);
			Physics.ResetState();
		}

		// ---- lifecycle ----

		// Brings a script's Awake/OnEnable/OnDisable up to date with its object's state.
		internal static void Refresh(MonoBehaviour b)
		{
			if (deferDepth > 0 || b.destroyed) return;
			bool active = b.gameObject.activeInHierarchy;
			if (!active && b.routines.Count > 0) b.StopWhere(c => true);
			if (active && !b.awoken)
			{
				b.awoken = true;
				Call(b, MethodsOf(b).Awake, null);
			}
			bool wanted = !b.destroyed && b.enabledField && b.gameObject.activeInHierarchy;
			if (wanted && !b.onEnabled)
			{
				b.onEnabled = true;
				Call(b, MethodsOf(b).OnEnable, null);
			}
			else if (!wanted && b.onEnabled)
			{
				b.onEnabled = false;
				Call(b, MethodsOf(b).OnDisable, null);
			}
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour b) Refresh(b);
				else if (c is AudioSource a) a.RefreshPlayOnAwake();
			}
			foreach (Transform child in go.transform.children.ToArray())
				RefreshTree(child.gameObject);
		}

		static void RunStarts()
		{
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
				b.started = true;
				object result = Call(b, MethodsOf(b).Start, null);
				if (result is IEnumerator routine) StartRoutine(b, routine);
			}
		}

		// Calls the picked method on every active and enabled script that has started (or only woken).
		static void CallAll(System.Func<Callbacks, MethodInfo> pick, bool startedOnly, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				MethodInfo m = pick(MethodsOf(b));
				if (m != null && (startedOnly ? b.started : b.awoken) && b.isActiveAndEnabled) Call(b, m, args.Length == 0 ? null : args);
			}
		}

		// Calls a script's method; an exception is logged and the frame goes on, as in Unity.
		internal static object Call(MonoBehaviour b, MethodInfo m, object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, b);
				return null;
			}
		}

		// ---- destroying ----

		internal static void DestroyLater(Object obj, float delay)
		{
			if (!obj) return;
			pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + delay));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, double> pending in pendingDestroys.ToArray())
			{
				if (pending.Value > Time.timeD + 1e-6) continue;
				pendingDestroys.Remove(pending);
				DestroyNow(pending.Key);
			}
		}

		// OnDisable for every enabled script, then OnDestroy for every script that woke.
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			GameObject go = obj as GameObject;
			var scripts = new List<MonoBehaviour>();
			if (go != null) CollectScripts(go, scripts);
			else if (obj is MonoBehaviour single) scripts.Add(single);
			foreach (MonoBehaviour b in scripts)
			{
				if (!b.onEnabled) continue;
				b.onEnabled = false;
				Call(b, MethodsOf(b).OnDisable, null);
			}
			foreach (MonoBehaviour b in scripts)
			{
				b.StopWhere(c => true);
				if (b.awoken && !b.destroyed) Call(b, MethodsOf(b).OnDestroy, null);
				b.destroyed = true;
			}
			if (go != null)
			{
				if (!go) return;
				MarkDestroyed(go);
				Transform t = go.transform;
				if (t.parentField != null) t.parentField.children.Remove(t);
				else roots.Remove(t);
			}
			else
			{
				obj.destroyed = true;
				if (obj is Component c) c.gameObject.components.Remove(c);
			}
		}

		static void CollectScripts(GameObject go, List<MonoBehaviour> scripts)
		{
			foreach (Component c in go.components)
				if (c is MonoBehaviour b && !b.destroyed) scripts.Add(b);
			foreach (Transform child in go.transform.children) CollectScripts(child.gameObject, scripts);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			owner.routines.Add(c);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		// Runs a coroutine to its next yield and notes what it waits for.
		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (System.Exception e)
			{
				Debug.LogException(e, c.owner);
				more = false;
			}
			if (c.done) return;
			if (!more)
			{
				c.done = true;
				c.owner.routines.Remove(c);
				foreach (Coroutine waiting in coroutines.ToArray())
					if (waiting.waitingOn == c && !waiting.done) Step(waiting);
				return;
			}
			object current = c.routine.Current;
			c.waitingOn = current;
			if (current is WaitForSeconds seconds) c.resumeTime = Time.timeD + seconds.seconds;
			else if (current is WaitForEndOfFrame) c.resumeFrame = inFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
			else if (current is IEnumerator nested) c.waitingOn = StartRoutine(c.owner, nested);
			else c.resumeFrame = Time.frameCount + 1;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.waitingOn)
			{
				case WaitForSeconds _: return Time.timeD >= c.resumeTime - 1e-6;
				case AsyncOperation op: return op.isDone;
				case Coroutine other: return other.done;
				default: return Time.frameCount >= c.resumeFrame;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				if ((c.waitingOn is WaitForEndOfFrame) == endOfFrame && Ready(c)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- scenes and resources ----

		// Resource requests finish on the next frame; a scene load reaches 0.9 on the next frame and
		// is built on the one after.
		static void AdvanceLoads()
		{
			foreach (AsyncOperation op in loads.ToArray())
			{
				op.frames++;
				if (op is ResourceRequest request)
				{
					request.asset = resources.TryGetValue(request.path, out Object asset) ? asset : null;
					Finish(op);
				}
				else if (op.frames == 1) op.progress = 0.9f;
				else
				{
					LoadScene(op.sceneName);
					Finish(op);
				}
			}
		}

		static void Finish(AsyncOperation op)
		{
			loads.Remove(op);
			op.progress = 1f;
			op.isDone = true;
		}

		// ---- reflection ----

		internal sealed class Callbacks
		{
			public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationFocus, OnApplicationQuit;
		}

		static readonly Dictionary<System.Type, Callbacks> callbackCache = new Dictionary<System.Type, Callbacks>();
		static readonly Dictionary<(System.Type, string), List<MethodInfo>> methodCache = new Dictionary<(System.Type, string), List<MethodInfo>>();

		static Callbacks MethodsOf(MonoBehaviour b)
		{
			System.Type t = b.GetType();
			if (callbackCache.TryGetValue(t, out Callbacks found)) return found;
			found = new Callbacks
			{
				Awake = Find(t, "Awake", 0), OnEnable = Find(t, "OnEnable", 0), Start = Find(t, "Start", 0),
				FixedUpdate = Find(t, "FixedUpdate", 0), Update = Find(t, "Update", 0), LateUpdate = Find(t, "LateUpdate", 0),
				OnDisable = Find(t, "OnDisable", 0), OnDestroy = Find(t, "OnDestroy", 0),
				OnApplicationFocus = Find(t, "OnApplicationFocus", 1), OnApplicationQuit = Find(t, "OnApplicationQuit", 0),
			};
			callbackCache[t] = found;
			return found;
		}

		static MethodInfo Find(System.Type t, string name, int parameterCount)
		{
			return MethodsNamed(t, name).Find(m => m.GetParameters().Length == parameterCount);
		}

		// Instance methods of that name declared by the script's classes, most derived first.
		static List<MethodInfo> MethodsNamed(System.Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out List<MethodInfo> found)) return found;
			found = new List<MethodInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && !m.IsGenericMethodDefinition) found.Add(m);
			methodCache[(type, name)] = found;
			return found;
		}

		// A method taking no parameter, or one parameter that accepts value.
		internal static MethodInfo FindMessageMethod(System.Type type, string name, object value)
		{
			List<MethodInfo> methods = MethodsNamed(type, name);
			MethodInfo withValue = methods.Find(m =>
			{
				ParameterInfo[] ps = m.GetParameters();
				return ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value));
			});
			return withValue ?? methods.Find(m => m.GetParameters().Length == 0);
		}
	}
}
