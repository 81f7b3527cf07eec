// Stand-in for the Unity engine (UnityEngine): the player loop. Engine is the stand-in-only driving API
// (frames, taps, touches, scenes, logs); it also runs the lifecycle (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy, OnApplicationPause, found by reflection), coroutines, Invoke, Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done, dead;
		internal bool waitSeconds, waitChild;
		internal int yieldFrame;
		internal double resumeAt;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Engine
	{
		const double Eps = 1e-4;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, MethodInfo method, double due)> invokes = new List<(MonoBehaviour, MethodInfo, double)>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int pendingLoad = -1;
		static bool inFrame, loading, building;
		static int frame;
		internal static double time, levelLoadTime;

		public static List<string> Log { get; } = new List<string>();
		public static List<string> OpenedUrls { get; } = new List<string>();
		public static bool Echo { get; set; }
		/// <summary>
		/// Each Step adds exactly this much to the clock and to Time.deltaTime, whatever real time
		/// passes, unlike Unity, where both follow the real length of each frame.
		/// </summary>
		public static float FrameTime { get; set; } = 0.02f;
		public static Vector3 Acceleration { get; set; }

		public static void Reset()
		{
			inFrame = loading = building = false;
			foreach (GameObject g in objects.ToArray()) DestroyNow(g);
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			scenes.Clear();
			pendingLoad = -1;
			frame = 0;
			time = levelLoadTime = 0;
			FrameTime = 0.02f;
			Time.deltaTime = FrameTime;
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Input.ClearFrame();
			Input.mouse = Vector3.zero;
			Acceleration = Vector3.zero;
			PlayerPrefs.DeleteAll();
			WWW.Requests.Clear();
			Log.Clear();
			OpenedUrls.Clear();
		}

		public static void AddScene(string name, Action build)
		{
			scenes.Add((name, build));
		}

		public static void Step()
		{
			if (inFrame || loading) throw new InvalidOperationException("Engine.Step called inside a frame");
			inFrame = true;
			try
			{
				frame++;
				Time.deltaTime = FrameTime;
				time += FrameTime;
				var snapshot = new List<MonoBehaviour>();
				foreach (Component c in components)
					if (c is MonoBehaviour mb) snapshot.Add(mb);
				foreach (MonoBehaviour mb in snapshot)
				{
					if (mb.destroyed || !mb.onEnabled || mb.started) continue;
					mb.started = true;
					MethodInfo start = Lifecycle(mb, "Start");
					if (start == null) continue;
					object r = Call(mb, start, null);
					if (r is IEnumerator e) StartCoroutine(mb, e, null);
				}
				foreach (MonoBehaviour mb in snapshot)
					if (!mb.destroyed && mb.onEnabled && mb.started) Call(mb, "Update");
				foreach (var inv in invokes.ToArray())
				{
					if (inv.due > time + Eps || !invokes.Remove(inv) || inv.owner.destroyed) continue;
					Call(inv.owner, inv.method, null);
				}
				foreach (Coroutine co in coroutines.ToArray())
				{
					if (co.dead || co.done || co.waitChild || co.yieldFrame >= frame) continue;
					if (co.waitSeconds && co.resumeAt > time + Eps) continue;
					Advance(co);
				}
				foreach (MonoBehaviour mb in snapshot)
					if (!mb.destroyed && mb.onEnabled && mb.started) Call(mb, "LateUpdate");
				FlushDestroys();
			}
			finally
			{
				inFrame = false;
			}
			try
			{
				RunPendingLoads();
			}
			finally
			{
				Input.ClearFrame();
			}
		}

		public static void Run(float seconds)
		{
			double end = time + seconds - Eps;
			while (time < end) Step();
		}

		public static bool Tap(Vector2 screenPoint)
		{
			if (screenPoint.x < 0 || screenPoint.y < 0 || screenPoint.x >= Screen.width || screenPoint.y >= Screen.height) return false;
			Input.mouse = new Vector3(screenPoint.x, screenPoint.y, 0);
			Input.mouseDown = true;
			Step();
			return true;
		}

		public static bool Tap(GameObject go)
		{
			return Tap(ScreenPoint(go));
		}

		public static Vector2 ScreenPoint(GameObject go)
		{
			Vector3 w = go.transform.position;
			BoxCollider box = go.GetComponent<BoxCollider>();
			BoxCollider2D box2 = go.GetComponent<BoxCollider2D>();
			if (box != null) w = w + box.center;
			else if (box2 != null) w = new Vector3(w.x + box2.offset.x, w.y + box2.offset.y, w.z);
			Camera cam = Camera.main;
			Vector3 s = cam != null ? cam.WorldToScreenPoint(w) : w;
			return new Vector2(s.x, s.y);
		}

		public static void Touch(Vector2 screenPoint, TouchPhase phase)
		{
			Input.touches = 1;
			Input.touch = new UnityEngine.Touch(screenPoint, phase);
			Input.mouse = new Vector3(screenPoint.x, screenPoint.y, 0);
			if (phase == TouchPhase.Began) Input.mouseDown = true;
			Step();
		}

		public static void Swipe(Vector2 from, Vector2 to)
		{
			Touch(from, TouchPhase.Began);
			Touch(to, TouchPhase.Moved);
			Touch(to, TouchPhase.Ended);
		}

		public static void Pause(bool paused)
		{
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.go.activeInHierarchy) continue;
				MethodInfo m = Lifecycle(mb, "OnApplicationPause", typeof(bool));
				if (m != null) Call(mb, m, new object[] { paused });
			}
		}

		// ---- logging ----

		internal static void Write(string kind, string message)
		{
			string line = kind + ": " + message;
			Log.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		// ---- scenes ----

		internal static int SceneIndex(string name)
		{
			return scenes.FindIndex(s => s.name == name);
		}

		internal static void LoadLevel(int index)
		{
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Scene '" + index + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLoad = index;
			if (!inFrame && !loading) RunPendingLoads();
		}

		static void RunPendingLoads()
		{
			while (pendingLoad >= 0)
			{
				int index = pendingLoad;
				pendingLoad = -1;
				loading = true;
				try
				{
					foreach (GameObject g in objects.ToArray())
					{
						Transform root = g.transform;
						while ((object)root.parentT != null) root = root.parentT;
						if (!root.go.dontDestroy) DestroyNow(g);
					}
					Application.loadedLevel = index;
					Application.loadedLevelName = scenes[index].name;
					levelLoadTime = time;
					building = true;
					try
					{
						scenes[index].build();
					}
					finally
					{
						building = false;
					}
					foreach (Component c in components.ToArray())
						if (c is MonoBehaviour mb) Sync(mb);
					FlushDestroys();
				}
				finally
				{
					loading = false;
				}
			}
		}

		// ---- components and lifecycle ----

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				bool has = false;
				foreach (Component c in go.comps)
					if (!c.destroyed && req.type.IsInstanceOfType(c)) has = true;
				if (!has) AddComponent(go, req.type);
			}
			if (type == typeof(Transform) && (object)go.transform != null) return go.transform;
			var comp = (Component)Activator.CreateInstance(type, true);
			comp.go = go;
			go.comps.Add(comp);
			components.Add(comp);
			if (comp is MonoBehaviour mb) Sync(mb);
			return comp;
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.awoken) Sync(mb);
		}

		internal static void SyncTree(GameObject go)
		{
			if (building) return;
			foreach (Component c in go.comps.ToArray())
				if (c is MonoBehaviour mb) Sync(mb);
			foreach (Transform child in go.transform.children.ToArray())
				SyncTree(child.go);
		}

		// brings a behaviour to the state its object and enabled flag ask for (Awake once; OnEnable/OnDisable on change)
		static void Sync(MonoBehaviour mb)
		{
			if (building || mb.destroyed || mb.go.destroying) return;
			if (!mb.go.activeInHierarchy)
			{
				if (mb.onEnabled)
				{
					mb.onEnabled = false;
					Call(mb, "OnDisable");
				}
				KillCoroutines(mb, null);
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				if (mb.destroyed || !mb.go.activeInHierarchy) return;
			}
			if (mb.enabled && !mb.onEnabled)
			{
				mb.onEnabled = true;
				Call(mb, "OnEnable");
			}
			else if (!mb.enabled && mb.onEnabled)
			{
				mb.onEnabled = false;
				Call(mb, "OnDisable");
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, Type[] args)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
				if (m != null) return m;
			}
			return null;
		}

		static MethodInfo Lifecycle(MonoBehaviour mb, string name, Type arg = null)
		{
			var key = (mb.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo m))
				methods[key] = m = FindMethod(mb.GetType(), name, arg == null ? Type.EmptyTypes : new[] { arg });
			return m;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Lifecycle(mb, name);
			if (m != null) Call(mb, m, null);
		}

		// calls a game method; an exception is logged as Unity does and the frame goes on
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// ---- destroy: Destroy takes effect at the end of the (next) frame, DestroyImmediate at once ----

		internal static void Destroy(Object obj, bool now)
		{
			if (Object.IsNull(obj)) return;
			if (now) DestroyNow(obj);
			else if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
		}

		static void FlushDestroys()
		{
			while (pendingDestroys.Count > 0)
			{
				Object o = pendingDestroys[0];
				pendingDestroys.RemoveAt(0);
				DestroyNow(o);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.destroying) return;
				go.destroying = true;
				Component[] comps = go.comps.ToArray();
				foreach (Component c in comps)
					if (c is MonoBehaviour mb && mb.onEnabled)
					{
						mb.onEnabled = false;
						Call(mb, "OnDisable");
					}
				foreach (Component c in comps)
					if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.go);
				Transform t = go.transform;
				if ((object)t.parentT != null) t.parentT.children.Remove(t);
				foreach (Component c in comps) Remove(c);
				go.comps.Clear();
				objects.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Component c)
			{
				// A Transform is silently left in place here; Unity also refuses to destroy one,
				// but logs an error.
				if (c is Transform) return;
				if (c is MonoBehaviour mb)
				{
					if (mb.onEnabled)
					{
						mb.onEnabled = false;
						Call(mb, "OnDisable");
					}
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.go.comps.Remove(c);
				Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Remove(Component c)
		{
			c.destroyed = true;
			components.Remove(c);
			if (c is MonoBehaviour mb)
			{
				KillCoroutines(mb, null);
				invokes.RemoveAll(i => i.owner == mb);
			}
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, Type.EmptyTypes);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			invokes.Add((mb, m, time + delay));
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (mb.destroyed) return null;
			if (!mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, string methodName)
		{
			KillCoroutines(mb, methodName);
		}

		static void KillCoroutines(MonoBehaviour mb, string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == mb && (methodName == null || co.methodName == methodName))
				{
					co.dead = true;
					coroutines.Remove(co);
				}
		}

		// runs a coroutine to its next yield and decides what it waits for
		static void Advance(Coroutine co)
		{
			co.waitSeconds = co.waitChild = false;
			while (true)
			{
				bool more;
				try
				{
					more = co.routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.dead = true;
					coroutines.Remove(co);
					return;
				}
				if (co.dead) return;
				if (!more)
				{
					co.done = true;
					coroutines.Remove(co);
					foreach (Coroutine waiter in co.waiters.ToArray())
						if (!waiter.dead) Advance(waiter);
					return;
				}
				object y = co.routine.Current;
				if (y is IEnumerator nested) y = StartCoroutine(co.owner, nested, null);
				if (y is Coroutine child)
				{
					if (child.done) continue;
					co.waitChild = true;
					if (!child.dead) child.waiters.Add(co);
					return;
				}
				// Every other yielded value just waits for the next frame's coroutine pass, so
				// yield instructions other than WaitForSeconds and nested coroutines have no
				// effect of their own here, unlike in Unity.
				co.yieldFrame = frame;
				if (y is WaitForSeconds w)
				{
					co.waitSeconds = true;
					co.resumeAt = time + w.seconds;
				}
				return;
			}
		}
	}
}
