// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// Behaviour and MonoBehaviour, with the message methods found by name, as the engine calls them.
// The frame loop that drives them is in Engine.cs. Not a renderer: nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Models Unity's object model for a host that drives it frame by frame. Object gives the
	/// null-or-destroyed equality that Unity code relies on and hands creating, destroying and
	/// finding objects to Engine. GameObject holds its Transform and components and works out
	/// whether it is active in the hierarchy. Transform keeps the parent-child tree and works out
	/// world positions from parent scale alone. MonoBehaviour hands coroutines and delayed calls to
	/// Engine.
	/// </summary>
	public class Object
	{
		private static int nextId = 1;
		private readonly int instanceId = nextId++;
		internal bool destroyed;
		private string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return instanceId; }

		internal bool IsAlive { get { return !destroyed; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) { return aNull && bNull; }
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object other) { return other is Object && this == (Object)other; }
		public override int GetHashCode() { return instanceId; }
		/// <summary>
		/// Returns only the name, unlike Unity, whose ToString adds the type in brackets after the
		/// name.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }

		public static Object FindObjectOfType(Type type) { return Engine.FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent); }
		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T clone = (T)Engine.Instantiate(original, null);
			Transform t = clone is GameObject ? ((GameObject)(Object)clone).transform : ((Component)(Object)clone).transform;
			// The rotation argument is ignored here, unlike Unity, which also sets the clone's
			// rotation.
			t.position = position;
			return clone;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		private Transform transformValue;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transformValue = new Transform();
			Attach(transformValue);
			Engine.Register(this);
			foreach (Type type in components) { AddComponent(type); }
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get {
				if (!activeSelfValue || destroyed) { return false; }
				Transform parent = transformValue.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		internal void Attach(Component c)
		{
			c.attachedObject = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.OnComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) {
				if (c.IsAlive && type.IsInstanceOfType(c)) { return c; }
			}
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() { return components.Where(c => c.IsAlive && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			foreach (GameObject go in transform.SelfAndDescendants()) {
				if (includeInactive || go.activeInHierarchy) { result.AddRange(go.GetComponents<T>()); }
			}
			return result.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.gameObject.GetComponent<T>();
				if (found != null) { return found; }
			}
			return default(T);
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) { return; }
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			bool isActive = activeInHierarchy;
			if (wasActive != isActive) { Engine.OnActiveChanged(this, isActive); }
		}

		public bool CompareTag(string tagName) { return tag == tagName; }

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour) { Engine.CallMessage(c, methodName, value); }
			}
		}

		public static GameObject Find(string name)
		{
			return Engine.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject attachedObject;
		internal bool awoken;
		internal bool started;
		internal bool enableNotified;

		public GameObject gameObject { get { return attachedObject; } }
		public Transform transform { get { return attachedObject.transform; } }
		public override string name { get { return attachedObject.name; } set { attachedObject.name = value; } }
		public string tag { get { return attachedObject.tag; } set { attachedObject.tag = value; } }

		public Component GetComponent(Type type) { return attachedObject.GetComponent(type); }
		public T GetComponent<T>() { return attachedObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return attachedObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return attachedObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return attachedObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return attachedObject.GetComponentInParent<T>(); }
		public bool CompareTag(string tagName) { return attachedObject.CompareTag(tagName); }
		public void SendMessage(string methodName, object value = null) { attachedObject.SendMessage(methodName, value); }
	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		private Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localEulerAngles = Vector3.zero;

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 world = position;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentValue != null) { parentValue.children.Remove(this); }
			parentValue = newParent;
			if (newParent != null) { newParent.children.Add(this); }
			// Only the world position is kept here, unlike Unity, which with worldPositionStays
			// also keeps the world rotation and scale.
			if (worldPositionStays) { position = world; }
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive != isActive) { Engine.OnActiveChanged(gameObject, isActive); }
		}

		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		// World = parent world + parent scale × local (rotations are not modelled).
		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.position + Vector3.Scale(parentValue.lossyScale, localPosition); }
			set {
				if (parentValue == null) { localPosition = value; return; }
				Vector3 s = parentValue.lossyScale;
				Vector3 d = value - parentValue.position;
				localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}

		private static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		/// <summary>
		/// Gives the local rotation, ignoring parents, unlike Unity, where rotation is the world
		/// rotation; localEulerAngles is also kept apart from localRotation, whereas Unity keeps
		/// the two in step.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }

		// Moves by a world distance.
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) { position = position + translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public Vector3 InverseTransformVector(Vector3 v)
		{
			Vector3 s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public Vector3 TransformVector(Vector3 v) { return Vector3.Scale(lossyScale, v); }
		public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return InverseTransformVector(p - position); }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform root { get { return parentValue == null ? this : parentValue.root; } }

		/// <summary>
		/// Matches only the exact name of a direct child, unlike Unity, which also accepts a path
		/// such as "a/b" through grandchildren.
		/// </summary>
		public Transform Find(string childName)
		{
			foreach (Transform c in children) {
				if (c.name == childName) { return c; }
			}
			return null;
		}

		public void SetAsLastSibling()
		{
			if (parentValue != null) { parentValue.children.Remove(this); parentValue.children.Add(this); }
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		internal IEnumerable<GameObject> SelfAndDescendants()
		{
			yield return gameObject;
			foreach (Transform c in children.ToArray()) {
				foreach (GameObject go in c.SelfAndDescendants()) { yield return go; }
			}
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set {
				if (enabledValue == value) { return; }
				enabledValue = value;
				Engine.OnEnabledChanged(this, value);
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime : YieldInstruction
	{
		internal float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal string methodName;
		internal Func<bool> waitUntil;
		internal bool endOfFrame;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool allowSceneActivation = true;
		public float progress;
		public bool isDone;
		internal Action onActivate;
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToList()) { StopCoroutine(c); }
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.Where(c => c.stack.Contains(routine)).ToList()) { StopCoroutine(c); }
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList()) { StopCoroutine(c); }
		}

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
}
