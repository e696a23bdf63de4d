// The stand-in engine's own core (no Unity API): the live objects of the scene, the lifecycle
// messages, Invoke, end-of-frame destroys, scene loading and the frame loop that EngineHost drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static readonly List<Object> sDestroyQueue = new List<Object>();
		static readonly List<(MonoBehaviour owner, string method, float due)> sInvokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(string scene, bool additive, AsyncOperation op)> sLoads = new List<(string, bool, AsyncOperation)>();
		static float sFixedAccumulator;
		internal static string loadedLevelName = "";

		internal static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			sObjects.Clear();
			sBehaviours.Clear();
			sDestroyQueue.Clear();
			sInvokes.Clear();
			sLoads.Clear();
			Coroutines.Clear();
			sFixedAccumulator = 0f;
			loadedLevelName = "";
			Time.ResetClock();
		}

		internal static GameObject[] LiveObjects() { return sObjects.Where(g => !g.destroyed).ToArray(); }

		internal static List<Object> FindLive(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list;
		}

		// A GameObject joins the scene (new, or the finished copy of Instantiate) and its parts wake up.
		internal static void Adopt(GameObject root)
		{
			var tree = new List<GameObject>();
			root.CollectTree(tree);
			foreach (GameObject go in tree)
			{
				go.isAsset = false;
				if (!sObjects.Contains(go)) sObjects.Add(go);
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb && !sBehaviours.Contains(mb)) sBehaviours.Add(mb);
			}
			foreach (GameObject go in tree) if (go.activeInHierarchy) Wake(go);
		}

		// Marks a tree as an asset (a prefab): it takes no part in the scene until it is instantiated.
		internal static void MakeAsset(GameObject root)
		{
			var tree = new List<GameObject>();
			root.CollectTree(tree);
			foreach (GameObject go in tree)
			{
				go.isAsset = true;
				sObjects.Remove(go);
				foreach (Component c in go.components) if (c is MonoBehaviour mb) sBehaviours.Remove(mb);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.gameObject;
			if (go.isAsset || !(c is MonoBehaviour mb)) return;
			sBehaviours.Add(mb);
			if (go.activeInHierarchy) WakeOne(mb);
		}

		static void Wake(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) WakeOne(mb);
		}

		static void WakeOne(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Lifecycle(mb, "Awake");
			}
			if (mb.enabledRaw && !mb.destroyed && mb.gameObject.activeInHierarchy) Lifecycle(mb, "OnEnable");
		}

		static void Sleep(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				Coroutines.StopAll(mb);
				if (mb.awoken && mb.enabledRaw) Lifecycle(mb, "OnDisable");
			}
		}

		// go's activeInHierarchy changed: the objects below it that follow it change too.
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.isAsset) return;
			var tree = new List<GameObject>();
			CollectFollowers(go, tree);
			foreach (GameObject g in tree)
				if (nowActive) Wake(g); else Sleep(g);
		}

		internal static void ActiveChangedSingle(GameObject go, bool nowActive)
		{
			if (go.isAsset) return;
			if (nowActive) Wake(go); else Sleep(go);
		}

		static void CollectFollowers(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfRaw) CollectFollowers(child.gameObject, into);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || b.gameObject == null || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
			if (mb.enabledRaw) WakeOne(mb);
			else if (mb.awoken) Lifecycle(mb, "OnDisable");
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!sDestroyQueue.Contains(obj)) sDestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				var tree = new List<GameObject>();
				go.CollectTree(tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb) EndBehaviour(mb, g.activeInHierarchy && !g.isAsset);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components) c.destroyed = true;
					g.destroyed = true;
					sObjects.Remove(g);
				}
				go.transform.SetParentKeepLocal(null);
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb) EndBehaviour(mb, comp.gameObject.activeInHierarchy && !comp.gameObject.isAsset);
				comp.gameObject.components.Remove(comp);
				comp.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void EndBehaviour(MonoBehaviour mb, bool active)
		{
			if (mb.destroyed) return;
			Coroutines.StopAll(mb);
			sInvokes.RemoveAll(i => i.owner == (object)mb);
			if (active && mb.awoken && mb.enabledRaw) Lifecycle(mb, "OnDisable");
			if (mb.awoken) Lifecycle(mb, "OnDestroy");
			sBehaviours.Remove(mb);
		}

		internal static void ScheduleInvoke(MonoBehaviour owner, string method, float delay)
		{
			sInvokes.Add((owner, method, Time.time + delay));
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			sInvokes.RemoveAll(i => i.owner == (object)owner && i.method == method);
		}

		// Calls a lifecycle message: the most-derived parameterless declaration; an IEnumerator one runs as a coroutine.
		internal static void Lifecycle(MonoBehaviour mb, string message)
		{
			MethodInfo m = Messages.FindLifecycle(mb.GetType(), message);
			if (m == null) return;
			object result = Messages.Invoke(mb, m, Array.Empty<object>());
			// Any lifecycle message that returns an IEnumerator, Awake and Update included, is run
			// as a coroutine here; Unity runs Start that way but does not accept Awake or Update
			// as coroutines.
			if (result is IEnumerator e && !mb.destroyed) Coroutines.Start(mb, e, message);
		}

		static void RunPhase(string message)
		{
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
				if (mb.started && Runs(mb)) Lifecycle(mb, message);
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabledRaw && mb.awoken && mb.gameObject.activeInHierarchy; }

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (mb.started || !Runs(mb)) continue;
				mb.started = true;
				Lifecycle(mb, "Start");
			}
		}

		static void RunInvokes()
		{
			foreach (var inv in sInvokes.Where(i => i.due <= Time.time).ToArray())
			{
				sInvokes.Remove(inv);
				if (!inv.owner.destroyed) Messages.Call(inv.owner, inv.method, Messages.NoArg, out _);
			}
		}

		internal static void RequestLoad(string scene, bool additive, AsyncOperation op)
		{
			sLoads.Add((scene, additive, op));
		}

		static void RunLoads()
		{
			foreach (var load in sLoads.ToArray())
			{
				if (load.op != null && load.op.progress < 0.9f)
				{
					// Async loads here move at a fixed 0.3 a frame up to 0.9, where Unity's
					// progress follows the real load. Asked for in frame N, progress reads 0.3,
					// 0.6 and 0.9 after frames N to N+2, and the scene loads in frame N+3. A
					// LoadLevel with no operation loads in the first load pass after the call.
					load.op.progress = Math.Min(0.9f, load.op.progress + 0.3f);
					continue;
				}
				sLoads.Remove(load);
				LoadNow(load.scene, load.additive);
				if (load.op != null) { load.op.progress = 1f; load.op.isDone = true; }
			}
		}

		internal static Type FindSceneType(string scene)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm.IsDynamic || asm == typeof(Engine).Assembly) continue;
				string an = asm.GetName().Name;
				if (an.StartsWith("System") || an.StartsWith("Microsoft") || an.StartsWith("xunit")) continue;
				foreach (Type t in asm.GetTypes())
					if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && string.Equals(t.Name, scene, StringComparison.OrdinalIgnoreCase))
						return t;
			}
			return null;
		}

		internal static void LoadNow(string scene, bool additive)
		{
			// Scenes here come from code rather than from a scene asset listed in Unity's build
			// settings. A scene is a MonoBehaviour type with the scene's name, found in any loaded
			// non-system assembly, and/or a builder in EngineHost.SceneBuilders.
			Type script = FindSceneType(scene);
			EngineHost.SceneBuilders.TryGetValue(scene, out Action build);
			if (script == null && build == null)
			{
				Debug.LogError("Level '" + scene + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in LiveObjects())
					if (go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
				loadedLevelName = scene;
			}
			Debug.Log("Loading scene " + scene + (additive ? " (additive)" : ""));
			build?.Invoke();
			// The scene's contents may hold the scene script already (with its inspector fields set).
			if (script != null && FindLive(script).Count == 0) new GameObject(script.Name).AddComponent(script);
		}

		// One frame: fixed steps (with the physics step), Start, Update, Invoke, coroutines, animation and
		// navigation, LateUpdate, end of frame, destroys, scene loads.
		internal static void Step(float dt)
		{
			Time.BeginFrame(dt);
			sFixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (sFixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				sFixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				RunStarts();
				RunPhase("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Coroutines.Resume(Coroutines.Phase.FixedUpdate);
			}
			Time.deltaTime = frameDelta;
			RunStarts();
			RunPhase("Update");
			RunInvokes();
			Coroutines.Resume(Coroutines.Phase.Update);
			Animation.TickAll(Time.deltaTime);
			NavMeshAgent.TickAll(Time.deltaTime);
			RunPhase("LateUpdate");
			Coroutines.Resume(Coroutines.Phase.EndOfFrame);
			// objects destroyed from OnDestroy go in the same flush
			for (int i = 0; i < sDestroyQueue.Count; i++) DestroyNow(sDestroyQueue[i]);
			sDestroyQueue.Clear();
			RunLoads();
		}
	}
}
