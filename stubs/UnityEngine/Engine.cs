// Stand-in for Unity's player loop (not Unity): life-cycle messages by reflection, SendMessage,
// coroutines and Invoke, frame and fixed steps, cloning, destruction and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal float resumeAt;
		internal int frame;
	}

	static class Engine
	{
		internal class Invocation { public MonoBehaviour target; public string name; public float time; }

		internal static readonly List<Object> all = new List<Object>();
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static bool assetMode, building;
		internal static string pendingLevel;
		internal static AsyncOperation pendingOperation;
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		internal static bool deferring { get { return assetMode || building; } }

		internal static MethodInfo method(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo found;
			if (_methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
			_methods[key] = found;
			return found;
		}

		static void report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static bool call(Component c, string name, object arg, bool withArg)
		{
			MethodInfo m = withArg ? method(c.GetType(), name, 1) : null;
			if (m != null && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m = null;
			object[] args = null;
			if (m != null) args = new object[] { arg };
			else m = method(c.GetType(), name, 0);
			if (m == null) return false;
			try {
				object r = m.Invoke(c, args);
				if (r is IEnumerator && c is MonoBehaviour) startRoutine((MonoBehaviour)c, (IEnumerator)r);
			} catch (Exception e) {
				report(e);
			}
			return true;
		}

		internal static void send(GameObject go, string name, object arg, bool withArg, bool requireReceiver)
		{
			if (!go || !go._active) return;
			bool received = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c._destroyed) received |= call(c, name, arg, withArg);
			if (!received && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Awake on first activity, then OnEnable or OnDisable as the object's activity and the behaviour's enabled flag say.
		internal static void refresh(Behaviour b)
		{
			if (b._destroyed || b._gameObject._isAsset || deferring) return;
			if (!b._awoken && b._gameObject._active) {
				b._awoken = true;
				call(b, "Awake", null, false);
			}
			bool on = b.running;
			if (on == b._onEnabled) return;
			b._onEnabled = on;
			call(b, on ? "OnEnable" : "OnDisable", null, false);
			MonoBehaviour mb = b as MonoBehaviour;
			if (!on && mb != null && !b._gameObject._active) mb._routines.Clear();
		}

		internal static void awakeAll(IEnumerable<GameObject> objects)
		{
			foreach (GameObject go in new List<GameObject>(objects))
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour) refresh((Behaviour)c);
		}

		internal static Coroutine startRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			owner._routines.Add(co);
			resume(co);
			return co;
		}

		static void resume(Coroutine co)
		{
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				report(e);
				more = false;
			}
			if (!more) { co.owner._routines.Remove(co); return; }
			co.waitFor = co.routine.Current;
			co.frame = Time.frameCount;
			if (co.waitFor is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)co.waitFor).seconds;
		}

		static bool ready(Coroutine co, bool endOfFrame)
		{
			object y = co.waitFor;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return Time.time >= co.resumeAt;
			if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
			// A yielded Coroutine or WaitForFixedUpdate falls to this one-frame wait. In Unity, a
			// yielded Coroutine waits until that coroutine finishes, and WaitForFixedUpdate
			// resumes after the next FixedUpdate.
			return co.frame < Time.frameCount;
		}

		static void runRoutines(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in behaviours())
				foreach (Coroutine co in mb._routines.ToArray())
					if (mb._gameObject._active && !mb._destroyed && mb._routines.Contains(co) && ready(co, endOfFrame)) resume(co);
		}

		static List<MonoBehaviour> behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in scene.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && !c._destroyed) list.Add((MonoBehaviour)c);
			return list;
		}

		static void broadcast(string name)
		{
			foreach (MonoBehaviour mb in behaviours())
				if (mb.running && mb._started) call(mb, name, null, false);
		}

		static void runStarts()
		{
			for (bool any = true; any; ) {
				any = false;
				foreach (MonoBehaviour mb in behaviours())
					if (mb.running && !mb._started) {
						mb._started = any = true;
						call(mb, "Start", null, false);
					}
			}
		}

		// One frame of the player loop, dt seconds of unscaled time.
		internal static void frame(float dt)
		{
			Time.frameCount++;
			Time._deltaTime = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
			Time._time += Time._deltaTime;
			Input.beginFrame();
			runStarts();
			Time._inFixed = true;
			while (Time.fixedDeltaTime > 0 && Time._fixedTime + Time.fixedDeltaTime <= Time._time) {
				Time._fixedTime += Time.fixedDeltaTime;
				broadcast("FixedUpdate");
				Physics.step();
			}
			Time._inFixed = false;
			broadcast("Update");
			runRoutines(false);
			foreach (Invocation inv in invokes.ToArray())
				if (inv.time <= Time.time) {
					invokes.Remove(inv);
					if (inv.target) call(inv.target, inv.name, null, false);
				}
			broadcast("LateUpdate");
			runRoutines(true);
			Input.endFrame();
			foreach (Object o in destroyQueue.ToArray()) destroyNow(o);
			destroyQueue.Clear();
			if (pendingLevel != null) {
				string name = pendingLevel;
				pendingLevel = null;
				loadLevel(name);
			}
		}

		internal static void loadLevel(string name)
		{
			AsyncOperation op = pendingOperation;
			pendingOperation = null;
			Action build;
			if (!builders.TryGetValue(name, out build)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				if (op != null) op.isDone = true;
				return;
			}
			foreach (GameObject go in scene.ToArray()) destroyNow(go);
			scene.Clear();
			invokes.Clear();
			building = true;
			try {
				build();
			} finally {
				building = false;
			}
			Application.loadedLevelName = name;
			if (op != null) op.isDone = true;
			awakeAll(scene);
		}

		static void hierarchy(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children) hierarchy(child.gameObject, list);
		}

		// OnDisable and OnDestroy reach every behaviour before any component goes, as in Unity.
		internal static void destroyNow(Object o)
		{
			if (!o) return;
			List<GameObject> gos = new List<GameObject>();
			List<Component> parts = new List<Component>();
			if (o is GameObject) {
				hierarchy((GameObject)o, gos);
				foreach (GameObject go in gos) parts.AddRange(go.components);
			} else {
				parts.Add((Component)o);
			}
			foreach (Component c in parts) {
				Behaviour b = c as Behaviour;
				if (b != null && b._onEnabled) { b._onEnabled = false; call(b, "OnDisable", null, false); }
			}
			foreach (Component c in parts)
				if (c is Behaviour && ((Behaviour)c)._awoken) call(c, "OnDestroy", null, false);
			foreach (Component c in parts) {
				c._destroyed = true;
				all.Remove(c);
				if (!(o is GameObject)) c._gameObject.components.Remove(c);
			}
			foreach (GameObject go in gos) {
				go._destroyed = true;
				all.Remove(go);
				scene.Remove(go);
			}
			if (o is GameObject && ((GameObject)o).transform._parent != null) ((GameObject)o).transform._parent.children.Remove(((GameObject)o).transform);
		}

		internal static Object[] find(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			List<Object> pool = all;
			if (!includeInactive && typeof(Component).IsAssignableFrom(type)) {
				pool = new List<Object>();
				foreach (GameObject go in scene) pool.AddRange(go.components);
			}
			foreach (Object o in pool.ToArray()) {
				if (o._destroyed || !type.IsInstanceOfType(o)) continue;
				Component c = o as Component;
				GameObject go = c != null ? c._gameObject : o as GameObject;
				if (go != null && !includeInactive && (go._isAsset || !go._active)) continue;
				found.Add(o);
			}
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}

		static bool serializable(Type t)
		{
			if (t.IsArray) return serializable(t.GetElementType());
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static object remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object m;
			if (o != null) return map.TryGetValue(o, out m) ? m : o;
			Array a = v as Array;
			if (a == null) return v;
			Array copy = (Array)a.Clone();
			for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(copy.GetValue(i), map), i);
			return copy;
		}

		static GameObject cloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go._active = src._active;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform._localPosition = src.transform._localPosition;
			go.transform._localRotation = src.transform._localRotation;
			go.transform._localScale = src.transform._localScale;
			if (parent != null) { go.transform._parent = parent; parent.children.Add(go.transform); }
			foreach (Component c in src.components)
				if (!(c is Transform) && !c._destroyed) {
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy._gameObject = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			foreach (Transform child in src.transform.children) cloneTree(child.gameObject, go.transform, map);
			return go;
		}

		// Copies what Unity serializes: public fields of scripts, all fields of the engine's own components,
		// with references into the cloned hierarchy pointed at the clone.
		static void copyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Private fields marked [SerializeField] are skipped, and List<T> or
					// [Serializable] class fields of scripts are not copied, unlike Unity's
					// Instantiate, which copies all of them.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (!engine && (!f.IsPublic || !serializable(f.FieldType)))) continue;
					f.SetValue(dst, remap(f.GetValue(src), map));
				}
			}
			Behaviour b = src as Behaviour;
			if (b != null) ((Behaviour)dst).enabled = b.enabled;
		}

		internal static Object clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComponent = original as Component;
			if (srcGo == null && srcComponent == null) {
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				foreach (FieldInfo f in original.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) f.SetValue(copy, remap(f.GetValue(original), new Dictionary<Object, Object>()));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (srcGo == null) srcGo = srcComponent.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasBuilding = building;
			building = true;
			GameObject root;
			try {
				root = cloneTree(srcGo, null, map);
				root.transform._localPosition = position ?? srcGo.transform.position;
				root.transform._localRotation = rotation ?? srcGo.transform.rotation;
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform)) copyFields((Component)pair.Key, (Component)pair.Value, map);
			} finally {
				building = wasBuilding;
			}
			root.name = srcGo.name + "(Clone)";
			List<GameObject> created = new List<GameObject>();
			foreach (Object o in map.Values) if (o is GameObject) created.Add((GameObject)o);
			awakeAll(created);
			return srcComponent != null ? map[srcComponent] : root;
		}
	}
}
