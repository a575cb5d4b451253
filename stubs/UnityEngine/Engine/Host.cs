// Stand-in for the Unity player itself (UnityEngine): the Host builds scenes, steps frames and calls the scripts' messages.
// It is the engine's face to the start (example/) and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal const float dt = 1f / 60f;
		internal static double now;
		internal static int frame;

		/// <summary>Exceptions thrown by scripts' callbacks (logged, the loop went on).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		/// <summary>Messages logged with Debug.LogError (also by the engine, e.g. a SendMessage without receiver).</summary>
		public static readonly List<string> errors = new List<string>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool quitRequested;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Collider2D> colliders2D = new List<Collider2D>();
		internal static readonly List<Animator> animators = new List<Animator>();
		internal static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();
		internal static readonly List<Camera> cameras = new List<Camera>();

		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly List<GameObject> pendingObjects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Invocation> dueInvokes = new List<Invocation>();
		internal static int loadedLevel = -1;
		static int pendingLevel = -1;
		static bool started, building, dirty;
		static long invokeSeq;
		internal static int componentVersion;

		class Invocation { public MonoBehaviour target; public string method; public double time; public long seq; }

		// ---- the start's and the tests' API ----

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }

		/// <summary>Loads the scene now (objects made before this wait for it to be awoken).</summary>
		public static void Start(int scene = 0)
		{
			started = true;
			LoadScene(scene);
		}

		/// <summary>Marks the hierarchy as an asset: never updated, never found, no Awake; survives scene loads.</summary>
		public static GameObject Prefab(GameObject go)
		{
			MakeAsset(go);
			return go;
		}

		public static void Run(float seconds)
		{
			int n = (int)Math.Round(seconds / dt);
			for (int i = 0; i < n && !quitRequested; i++) Step();
		}

		/// <summary>Steps frames until the condition holds (checked before each frame) or maxSeconds pass; tells whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			int n = (int)Math.Round(maxSeconds / dt);
			for (int i = 0; i < n; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		/// <summary>Calls the method by name on every active script (as the player does for OnApplicationQuit/Pause/Focus).</summary>
		public static void Broadcast(string methodName, object value = null)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.go.activeInHierarchy)
				{
					MethodInfo m = ScriptInfo.Message(mb.GetType(), methodName, value);
					if (m != null) CallMessage(mb, m, value);
				}
		}

		/// <summary>Drops every object, scene, asset, coroutine, input and time (the scripts get OnDisable/OnDestroy as on quit).</summary>
		public static void Reset()
		{
			building = false;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go._transform.parentField == null) DestroyGO(go);
			objects.Clear(); behaviours.Clear(); colliders.Clear(); colliders2D.Clear(); animators.Clear(); agents.Clear(); cameras.Clear();
			pendingObjects.Clear(); destroyQueue.Clear(); invokes.Clear(); scenes.Clear();
			Scheduler.Clear();
			Physics.Clear();
			Input.Clear();
			Resources.Clear();
			PlayerPrefs.Unload();
			Random.Reseed();
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			loadedLevel = pendingLevel = -1;
			started = dirty = false;
			frame = 0;
			now = 0;
			quitRequested = false;
			exceptions.Clear();
			errors.Clear();
		}

		/// <summary>One frame: Start, FixedUpdate, triggers, Update, Invoke, coroutines, LateUpdate, animators, Destroy, end of frame, scene load.</summary>
		public static void Step()
		{
			frame++;
			// Time here advances exactly 1/60 s per frame, whatever the real time between frames.
			// In Unity, time follows the real elapsed time, so WaitForSeconds, Invoke and Destroy
			// delays can fall on other frames there.
			now = frame / 60.0;
			Input.BeginFrame();
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (mb.isOn && !mb.started && !mb.destroyed) RunStart(mb);
			}
			// FixedUpdate runs exactly once per frame here, on the same 1/60 s step as Update.
			// Unity runs it zero or more times per frame on its own fixed step, 0.02 s by default.
			CallAll(0);
			Physics.Step();
			CallAll(1);
			RunInvokes();
			Scheduler.Resume();
			CallAll(2);
			// Animators and agents step after LateUpdate in this stub. In Unity, the animation
			// update runs between Update and LateUpdate, so a LateUpdate there already sees the
			// new pose.
			Animator.StepAll();
			NavMeshAgent.StepAll();
			for (int i = 0; i < destroyQueue.Count; i++)
				if (destroyQueue[i].Value <= now + 1e-9)
				{
					Object o = destroyQueue[i].Key;
					destroyQueue.RemoveAt(i--);
					DestroyNow(o);
				}
			Scheduler.EndOfFrame();
			Compact();
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadScene(level);
			}
		}

		static void CallAll(int phase)
		{
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (!mb.isOn || mb.destroyed) continue;
				MethodInfo m = phase == 0 ? mb.info.fixedUpdate : phase == 1 ? mb.info.update : mb.info.lateUpdate;
				if (m == null) continue;
				if (!mb.started)
				{
					RunStart(mb);
					if (!mb.isOn || mb.destroyed) continue;
				}
				Call(mb, m, null);
			}
		}

		static void RunStart(MonoBehaviour mb)
		{
			mb.started = true;
			IEnumerator routine = Call(mb, mb.info.start, null) as IEnumerator;
			if (routine != null) Scheduler.Start(mb, routine, null);
		}

		static void Compact()
		{
			if (!dirty) return;
			dirty = false;
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(c => c.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			colliders2D.RemoveAll(c => c.destroyed);
			animators.RemoveAll(c => c.destroyed);
			agents.RemoveAll(c => c.destroyed);
			cameras.RemoveAll(c => c.destroyed);
		}

		// ---- scenes ----

		internal static void ScheduleLoad(int level) { pendingLevel = level; }

		static void LoadScene(int index)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go._transform.parentField == null && !go.keep) DestroyGO(go);
			loadedLevel = index;
			Action build;
			if (!scenes.TryGetValue(index, out build))
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been registered.");
			else
			{
				building = true;
				try { build(); }
				catch (Exception e) { LogException(e); }
				finally { building = false; }
			}
			GameObject[] pending = pendingObjects.ToArray();
			pendingObjects.Clear();
			foreach (GameObject go in pending)
			{
				go.pending = false;
				Refresh(go, false);
			}
		}

		internal static void Quit()
		{
			quitRequested = true;
			Broadcast("OnApplicationQuit");
		}

		// ---- objects and components ----

		internal static void RegisterObject(GameObject go)
		{
			objects.Add(go);
			if (building || !started)
			{
				go.pending = true;
				pendingObjects.Add(go);
			}
		}

		/// <summary>The engine's list that a component of this kind is kept in, or null.</summary>
		static IList ListOf(Component c)
		{
			if (c is MonoBehaviour) return behaviours;
			if (c is Collider) return colliders;
			if (c is Collider2D) return colliders2D;
			if (c is Animator) return animators;
			if (c is NavMeshAgent) return agents;
			if (c is Camera) return cameras;
			return null;
		}

		internal static void RegisterComponent(Component c)
		{
			IList list = ListOf(c);
			if (list != null) list.Add(c);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				// Only the first type named by each RequireComponent is added here. Unity also
				// adds the second and third types that the attribute can name.
				Type t = req.m_Type0;
				if (t != null && go.GetComponent(t) == null)
					AddComponent(go, t == typeof(Collider) ? typeof(BoxCollider) : t == typeof(Collider2D) ? typeof(BoxCollider2D) : t);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			componentVersion++;
			c.go = go;
			go.components.Add(c);
			if (!go.asset)
			{
				RegisterComponent(c);
				if (c is MonoBehaviour) UpdateState((MonoBehaviour)c);
			}
			return c;
		}

		internal static void MakeAsset(GameObject go)
		{
			go.asset = true;
			go.pending = false;
			objects.Remove(go);
			foreach (Component c in go.components)
			{
				IList list = ListOf(c);
				if (list != null) list.Remove(c);
			}
			foreach (Transform child in go._transform.children) MakeAsset(child.go);
		}

		/// <summary>Brings the scripts of the object (and its children) in line with its active state: Awake, OnEnable, OnDisable.</summary>
		internal static void Refresh(GameObject go, bool recursive)
		{
			if (go.asset || go.destroyed) return;
			if (!go.pending)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour) UpdateState((MonoBehaviour)c);
			if (recursive)
				foreach (Transform child in go._transform.children.ToArray()) Refresh(child.go, true);
		}

		internal static void UpdateState(MonoBehaviour mb)
		{
			GameObject go = mb.go;
			if (mb.destroyed || go.asset || go.pending) return;
			bool active = go.activeInHierarchy;
			if (active && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, mb.info.awake, null);
				if (mb.destroyed) return;
				active = go.activeInHierarchy;
			}
			bool want = active && mb.enabled;
			if (want != mb.isOn)
			{
				mb.isOn = want;
				Call(mb, want ? mb.info.onEnable : mb.info.onDisable, null);
			}
			if (mb.routineCount > 0 && !go.activeInHierarchy) Scheduler.Stop(mb, null);
		}

		internal static void ScheduleDestroy(Object o, float t)
		{
			if (o != null) destroyQueue.Add(new KeyValuePair<Object, double>(o, now + t));
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject) DestroyGO((GameObject)o);
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component)
			{
				DestroyComponent((Component)o);
				((Component)o).go.components.Remove((Component)o);
			}
			else o.destroyed = true;
		}

		static void DestroyGO(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go._transform.children.ToArray()) DestroyGO(child.go);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			Transform parent = go._transform.parentField;
			if (parent != null) parent.children.Remove(go._transform);
			dirty = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.isOn)
				{
					mb.isOn = false;
					Call(mb, mb.info.onDisable, null);
				}
				if (mb.awoken) Call(mb, mb.info.onDestroy, null);
				Scheduler.Stop(mb, null);
				CancelInvoke(mb, null);
			}
			c.destroyed = true;
			dirty = true;
			componentVersion++;
		}

		// ---- calls into scripts ----

		/// <summary>Calls a script method; an exception is logged like Unity's console does and the loop goes on.</summary>
		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				LogException(e);
				return null;
			}
		}

		/// <summary>Calls a method found by name, passing the value if it takes one.</summary>
		static object CallMessage(MonoBehaviour mb, MethodInfo m, object value)
		{
			return Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
		}

		internal static void LogException(Exception e)
		{
			exceptions.Add(e);
			System.Text.StringBuilder sb = new System.Text.StringBuilder(e.GetType().FullName + ": " + e.Message);
			foreach (string line in (e.StackTrace ?? "").Split('\n'))
			{
				if (line.Contains("System.Reflection.") || line.Contains("InvokeStub_") || line.Contains("UnityEngine.Host.Call")) continue;
				sb.Append(Environment.NewLine).Append(line.TrimEnd());
			}
			Console.Error.WriteLine(sb);
		}

		internal static object CallByName(MonoBehaviour mb, string methodName, object value)
		{
			MethodInfo m = ScriptInfo.Message(mb.GetType(), methodName, value);
			if (m == null)
			{
				Debug.LogError("Trying to call method: " + mb.GetType().Name + "." + methodName + " couldn't be called.");
				return null;
			}
			return CallMessage(mb, m, value);
		}

		internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			if (!go.activeInHierarchy) return;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				MethodInfo m = ScriptInfo.Message(mb.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				CallMessage(mb, m, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- Invoke ----

		internal static void Invoke(MonoBehaviour mb, string methodName, float time)
		{
			if (ScriptInfo.Message(mb.GetType(), methodName, null) == null)
				Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + methodName + " couldn't be called.");
			else
				invokes.Add(new Invocation { target = mb, method = methodName, time = now + time, seq = invokeSeq++ });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string methodName)
		{
			invokes.RemoveAll(i => i.target == (object)mb && (methodName == null || i.method == methodName));
		}

		static void RunInvokes()
		{
			if (invokes.Count == 0) return;
			dueInvokes.Clear();
			for (int i = 0; i < invokes.Count; i++)
				if (invokes[i].time <= now + 1e-9)
				{
					dueInvokes.Add(invokes[i]);
					invokes.RemoveAt(i--);
				}
			dueInvokes.Sort((a, b) => a.time != b.time ? a.time.CompareTo(b.time) : a.seq.CompareTo(b.seq));
			foreach (Invocation inv in dueInvokes.ToArray())
				if (!inv.target.destroyed && inv.target.go.activeInHierarchy)
					CallByName(inv.target, inv.method, null);
		}
	}
}
