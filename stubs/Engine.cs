// Stand-in for the Unity engine's player loop: message methods by name (all Awake/OnEnable of a
// scene before any Start), Update, coroutines and their waits, Invoke, trigger overlaps checked
// every frame, animations, deferred Destroy, Instantiate with Unity's serialized-field copy, and
// scene loading. The example (the host) calls Step() for each frame of 1/60 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Step advances time by exactly 1/60 s, whatever real time has passed, unlike Unity,
		/// whose deltaTime varies from frame to frame.
		/// </summary>
		public const float FrameTime = 1f / 60f;

		private static readonly List<GameObject> sceneObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly HashSet<long> overlaps = new HashSet<long>();
		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();

		private static int building;
		private static bool buildingAssets;
		private static List<GameObject> builtObjects;

		public static readonly List<string> Errors = new List<string>();
		public static string ActiveScene = string.Empty;
		public static bool QuitRequested;

		private class InvokeCall
		{
			public MonoBehaviour target;
			public string method;
			public float due;
		}

		// Forgets every object, time and registration: a fresh engine (for tests).
		public static void Reset()
		{
			foreach (GameObject go in sceneObjects) {
				go.destroyed = true;
				foreach (Component c in go.components) { c.destroyed = true; }
			}
			sceneObjects.Clear(); pendingStart.Clear(); coroutines.Clear(); invokes.Clear();
			destroyQueue.Clear(); overlaps.Clear(); sceneBuilders.Clear(); keysDown.Clear(); sceneLoads.Clear();
			Errors.Clear();
			building = 0; buildingAssets = false; builtObjects = null;
			ActiveScene = string.Empty; QuitRequested = false;
			Time.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			StandIns.Record.Clear();
		}

		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

		public static IEnumerable<GameObject> SceneObjects() { return sceneObjects.Where(go => go.IsAlive).ToList(); }

		internal static void Register(GameObject go)
		{
			if (building > 0) {
				go.isAsset = buildingAssets;
				builtObjects.Add(go);
			}
			if (!go.isAsset) { sceneObjects.Add(go); }
		}

		// Builds objects with no messages; scene objects then get Awake/OnEnable, assets never do.
		public static List<GameObject> Build(Action build, bool assets)
		{
			List<GameObject> outer = builtObjects;
			bool outerAssets = buildingAssets;
			builtObjects = new List<GameObject>();
			buildingAssets = assets;
			building++;
			List<GameObject> built;
			try {
				build();
			} finally {
				building--;
				built = builtObjects;
				builtObjects = outer;
				buildingAssets = outerAssets;
				if (outer != null) { outer.AddRange(built); }
			}
			if (building == 0 && !assets) {
				foreach (GameObject go in built.Where(g => g.transform.parent == null).ToList()) { Activate(go); }
			}
			return built;
		}

		private static bool Quiet(GameObject go) { return building > 0 || go.isAsset || go.destroyed; }

		internal static void OnComponentAdded(Component c)
		{
			if (Quiet(c.gameObject) || !c.gameObject.activeInHierarchy) { return; }
			Wake(c);
		}

		private static void Wake(Component c)
		{
			if (!c.awoken) {
				c.awoken = true;
				CallMessage(c, "Awake", null);
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabledValue && !c.enableNotified && c.IsAlive && c.gameObject.activeInHierarchy) {
				c.enableNotified = true;
				CallMessage(c, "OnEnable", null);
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.started && !pendingStart.Contains(mb)) { pendingStart.Add(mb); }
		}

		private static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) { return; }
			foreach (Component c in go.components.ToArray()) {
				if (go.activeInHierarchy) { Wake(c); }
			}
			foreach (Transform child in go.transform.children.ToArray()) { Activate(child.gameObject); }
		}

		private static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) {
				if (c.enableNotified) {
					c.enableNotified = false;
					CallMessage(c, "OnDisable", null);
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) { mb.StopAllCoroutines(); }
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) { Deactivate(child.gameObject); }
			}
		}

		internal static void OnActiveChanged(GameObject go, bool active)
		{
			if (Quiet(go)) { return; }
			if (active) { Activate(go); } else { Deactivate(go); }
		}

		internal static void OnEnabledChanged(Behaviour b, bool enabled)
		{
			if (Quiet(b.gameObject) || !b.gameObject.activeInHierarchy) { return; }
			if (enabled) {
				Wake(b);
			} else if (b.enableNotified) {
				b.enableNotified = false;
				CallMessage(b, "OnDisable", null);
			}
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) { go.transform.root.gameObject.keepOnLoad = true; }
		}

		// ---- messages ----

		public static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methodCache.TryGetValue(key, out m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1)
						.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				}
				methodCache[key] = m;
			}
			return m;
		}

		internal static void CallMessage(Component c, string name, object arg)
		{
			// Behaviours: the scripts, and the engine's own that act on enable (Animation plays automatically).
			if (!(c is Behaviour) || !c.IsAlive) { return; }
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) { return; }
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg };
			try {
				object result = m.Invoke(c, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) { StartCoroutine((MonoBehaviour)c, routine, name); }
			} catch (TargetInvocationException e) {
				LogError(c, name, e.InnerException);
			}
		}

		private static void LogError(Object target, string what, Exception e)
		{
			string text = string.Format("{0} in {1}.{2}: {3}", e.GetType().Name, target == null ? "?" : target.GetType().Name, what, e);
			Errors.Add(text);
			Debug.LogError(text);
		}

		// Sends a message to every MonoBehaviour of the running scene and the kept objects.
		public static void Broadcast(string name, object arg = null)
		{
			foreach (GameObject go in SceneObjects()) {
				if (!go.activeInHierarchy) { continue; }
				foreach (Component c in go.components.ToArray()) {
					if (c is Behaviour && ((Behaviour)c).enabledValue) { CallMessage(c, name, arg); }
				}
			}
		}

		public static void Pause(bool pause) { Broadcast("OnApplicationPause", pause); }

		/// <summary>
		/// This only broadcasts OnApplicationQuit, saves and sets QuitRequested. Frames keep
		/// running until the host stops calling Step, unlike a built Unity player, which ends.
		/// </summary>
		public static void Quit()
		{
			if (QuitRequested) { return; }
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		// ---- input ----

		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		internal static bool IsKeyDown(KeyCode key) { return keysDown.Contains(key); }

		// ---- the frame ----

		public static void Step()
		{
			Time.Advance(FrameTime);
			CheckTriggers();
			foreach (MonoBehaviour mb in pendingStart.ToArray()) {
				if (mb.IsAlive && mb.isActiveAndEnabled && !mb.started) {
					mb.started = true;
					pendingStart.Remove(mb);
					CallMessage(mb, "Start", null);
				} else if (!mb.IsAlive) {
					pendingStart.Remove(mb);
				}
			}
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.started && mb.isActiveAndEnabled) { CallMessage(mb, "Update", null); }
			}
			foreach (InvokeCall call in invokes.Where(i => i.due <= Time.time).ToList()) {
				invokes.Remove(call);
				if (call.target.IsAlive) { CallMessage(call.target, call.method, null); }
			}
			RunCoroutines(false);
			foreach (Animation anim in Components<Animation>()) { anim.Tick(Time.deltaTime); }
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.started && mb.isActiveAndEnabled) { CallMessage(mb, "LateUpdate", null); }
			}
			RunCoroutines(true);
			foreach (Object o in destroyQueue.ToList()) {
				destroyQueue.Remove(o);
				DestroyNow(o);
			}
			foreach (AsyncOperation op in sceneLoads.ToList()) {
				if (op.allowSceneActivation) {
					sceneLoads.Remove(op);
					op.onActivate();
					op.progress = 1f;
					op.isDone = true;
				} else {
					op.progress = 0.9f;
				}
			}
			// A key pressed is down for this one frame (Input.GetKeyDown).
			keysDown.Clear();
		}

		private static List<MonoBehaviour> Behaviours() { return Components<MonoBehaviour>(); }

		internal static List<T> Components<T>() where T : Component
		{
			List<T> result = new List<T>();
			foreach (GameObject go in sceneObjects.ToArray()) {
				if (!go.IsAlive || !go.activeInHierarchy) { continue; }
				foreach (Component c in go.components) {
					if (c is T && c.IsAlive) { result.Add((T)c); }
				}
			}
			return result;
		}

		internal static IEnumerable<Object> FindObjectsOfType(Type type)
		{
			foreach (GameObject go in sceneObjects.ToArray()) {
				if (!go.IsAlive || !go.activeInHierarchy) { continue; }
				if (type.IsInstanceOfType(go)) { yield return go; }
				foreach (Component c in go.components.ToArray()) {
					if (c.IsAlive && type.IsInstanceOfType(c)) { yield return c; }
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			owner.coroutines.Add(c);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || !c.owner.IsAlive) {
					Finish(c);
					continue;
				}
				if (c.endOfFrame != endOfFrame) { continue; }
				if (c.waitUntil == null || c.waitUntil()) { Advance(c); }
			}
		}

		private static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
			c.owner.coroutines.Remove(c);
		}

		private static void Advance(Coroutine c)
		{
			c.waitUntil = null;
			c.endOfFrame = false;
			while (!c.done) {
				IEnumerator top = c.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					LogError(c.owner, c.methodName ?? "coroutine", e);
					Finish(c);
					return;
				}
				if (c.done) { return; }
				if (!moved) {
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); }
					continue;
				}
				object current = top.Current;
				int frame = Time.frameCount;
				if (current is WaitForSeconds) {
					float due = Time.time + ((WaitForSeconds)current).seconds;
					c.waitUntil = () => Time.time >= due - 1e-4f;
				} else if (current is WaitForSecondsRealtime) {
					float due = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)current).seconds;
					c.waitUntil = () => Time.realtimeSinceStartup >= due - 1e-4f;
				} else if (current is WaitForEndOfFrame) {
					c.endOfFrame = true;
				} else if (current is Coroutine) {
					Coroutine other = (Coroutine)current;
					c.waitUntil = () => other.done;
				} else if (current is AsyncOperation) {
					AsyncOperation op = (AsyncOperation)current;
					c.waitUntil = () => op.isDone;
				} else if (current is IEnumerator) {
					c.stack.Push((IEnumerator)current);
					continue;
				} else {
					c.waitUntil = () => Time.frameCount > frame;
				}
				return;
			}
		}

		internal static void Invoke(MonoBehaviour target, string method, float time)
		{
			invokes.Add(new InvokeCall { target = target, method = method, due = Time.time + time });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Any(i => i.target == target && i.method == method);
		}

		// ---- triggers ----

		private static void CheckTriggers()
		{
			// Any two enabled colliders on different objects whose flat world rectangles overlap
			// get trigger messages, provided at least one of them has receivers. Unity also needs
			// a Rigidbody on one of the two and tests full 3D volumes.
			List<Collider> colliders = Components<Collider>().Where(c => c.enabled).ToList();
			HashSet<long> now = new HashSet<long>();
			Dictionary<int, Collider> byId = colliders.ToDictionary(c => c.GetInstanceID());
			List<Collider> listening = colliders.Where(c => c.HasReceivers).ToList();
			List<KeyValuePair<Collider, Collider>> found = new List<KeyValuePair<Collider, Collider>>();
			foreach (Collider a in listening) {
				Rect ra = a.WorldRect;
				foreach (Collider b in colliders) {
					if (a == b || (b.HasReceivers && b.GetInstanceID() < a.GetInstanceID())) { continue; }
					if (a.gameObject == b.gameObject || !ra.Overlaps(b.WorldRect)) { continue; }
					Collider first = a.GetInstanceID() < b.GetInstanceID() ? a : b;
					Collider second = first == a ? b : a;
					found.Add(new KeyValuePair<Collider, Collider>(first, second));
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in found) {
				long key = ((long)pair.Key.GetInstanceID() << 32) | (uint)pair.Value.GetInstanceID();
				now.Add(key);
				string message = overlaps.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
				SendTrigger(pair.Key, pair.Value, message);
			}
			foreach (long key in overlaps) {
				if (now.Contains(key)) { continue; }
				Collider a, b;
				if (byId.TryGetValue((int)(key >> 32), out a) && byId.TryGetValue((int)(uint)key, out b)) {
					SendTrigger(a, b, "OnTriggerExit");
				}
			}
			overlaps.Clear();
			overlaps.UnionWith(now);
		}

		private static void SendTrigger(Collider a, Collider b, string message)
		{
			if (a.IsAlive && b.IsAlive) { a.gameObject.SendMessage(message, b); }
			if (a.IsAlive && b.IsAlive) { b.gameObject.SendMessage(message, a); }
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed) { return; }
			if (t > 0f) {
				float due = Time.time + t;
				// A delayed Destroy here adds a scene object named "DestroyTimer" that counts down
				// in Update. Until it fires, SceneObjects and FindObjectsOfType see it. Unity adds
				// no object.
				GameObject holder = new GameObject("DestroyTimer");
				holder.AddComponent<DelayedDestroy>().Begin(obj, due);
				return;
			}
			if (!destroyQueue.Contains(obj)) { destroyQueue.Add(obj); }
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) { return; }
			GameObject go = obj as GameObject;
			if (go != null) {
				if (go.activeInHierarchy && !Quiet(go)) { Deactivate(go); }
				foreach (GameObject g in go.transform.SelfAndDescendants().ToList()) {
					foreach (Component c in g.components.ToArray()) {
						if (c.awoken) { CallMessage(c, "OnDestroy", null); }
						c.destroyed = true;
						CancelInvoke(c as MonoBehaviour, null);
					}
					g.destroyed = true;
					sceneObjects.Remove(g);
				}
				if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
				return;
			}
			Component comp = obj as Component;
			if (comp != null) {
				if (comp.enableNotified) {
					comp.enableNotified = false;
					CallMessage(comp, "OnDisable", null);
				}
				if (comp.awoken) { CallMessage(comp, "OnDestroy", null); }
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null) { mb.StopAllCoroutines(); }
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		private class DelayedDestroy : MonoBehaviour
		{
			private Object target;
			private float due;

			public void Begin(Object target, float due) { this.target = target; this.due = due; }

			private void Update()
			{
				if (Time.time >= due) {
					Engine.Destroy(target, 0f);
					Engine.Destroy(gameObject, 0f);
				}
			}
		}

		// ---- scenes ----

		public static void LoadScene(string name)
		{
			// The old scene is destroyed and the new one built and woken within this call. In
			// Unity, LoadScene finishes only in the next frame.
			foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) {
				DestroyNow(go);
			}
			ActiveScene = name;
			Action build;
			if (sceneBuilders.TryGetValue(name, out build)) { Build(build, false); }
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.onActivate = () => LoadScene(name);
			sceneLoads.Add(op);
			return op;
		}

		// ---- instantiate ----

		internal static Object Instantiate(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = null;
			building++;
			List<GameObject> outer = builtObjects;
			builtObjects = outer ?? new List<GameObject>();
			try {
				clone = CloneTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToList()) {
					if (pair.Key is Component && !(pair.Key is Transform)) { CopyFields(pair.Key, pair.Value, map); }
				}
				clone.name = source.name + "(Clone)";
				if (parent != null) { clone.transform.SetParent(parent, false); }
			} finally {
				building--;
				builtObjects = outer;
			}
			if (building > 0 || clone.isAsset) {
				// made inside a build: woken with the rest of it
			} else {
				Activate(clone);
			}
			return original is GameObject ? (Object)clone : map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfValue = source.activeSelfValue;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localEulerAngles = source.transform.localEulerAngles;
			foreach (Component c in source.components) {
				if (c is Transform || !c.IsAlive) { continue; }
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParent(go.transform, false);
			}
			return go;
		}

		private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) { continue; }
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) { continue; }
					// A plain class without [Serializable] (or a dictionary) is not serialized: the clone keeps its own.
					if (!engineType && !Serialized(f.FieldType)) { continue; }
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			Behaviour bf = from as Behaviour;
			if (bf != null) { ((Behaviour)to).enabledValue = bf.enabledValue; }
		}

		private static bool Serialized(Type type)
		{
			if (type.IsArray) { return Serialized(type.GetElementType()); }
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) { return Serialized(type.GetGenericArguments()[0]); }
			if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) { return true; }
			return !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false);
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if ((object)o != null) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) { copy.SetValue(Remap(array.GetValue(i), map), i); }
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) { copy.Add(Remap(item, map)); }
				return copy;
			}
			return value;
		}
	}
}
