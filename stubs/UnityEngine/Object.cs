// Stand-in for Unity's Object, GameObject, Component, Behaviour and MonoBehaviour (not Unity):
// instance ids, Unity's null semantics for destroyed objects, Unity 3 activity, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		[NonSerialized] internal int _id = ++_nextId;
		[NonSerialized] internal bool _destroyed;
		[NonSerialized] string _name = "";

		public Object() { Engine.all.Add(this); }

		// A component's name is its object's, as in Unity.
		public string name {
			get { Component c = this as Component; return c != null && c._gameObject != null ? c._gameObject.name : _name; }
			set { Component c = this as Component; if (c != null && c._gameObject != null) c._gameObject.name = value; else _name = value; }
		}

		public int GetInstanceID() { return _id; }

		static bool isNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = isNull(a), bn = isNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !isNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && isNull(this); }
		public override int GetHashCode() { return _id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object o) { Destroy(o, 0); }
		/// <summary>
		/// The delay t is ignored here and the object is queued as if t were zero, while Unity
		/// destroys it only after t seconds.
		/// </summary>
		public static void Destroy(Object o, float t) { if (o) Engine.destroyQueue.Add(o); }
		public static void DestroyImmediate(Object o) { Engine.destroyNow(o); }

		public static Object Instantiate(Object original) { return Engine.clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.clone(original, position, rotation); }

		public static Object[] FindObjectsOfType(Type type) { return Engine.find(type, false); }
		public static Object[] FindSceneObjectsOfType(Type type) { return Engine.find(type, false); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool _isAsset;
		internal bool _active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			_isAsset = Engine.assetMode;
			if (!_isAsset) Engine.scene.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool active {
			get { return _active; }
			set {
				if (_active == value) return;
				_active = value;
				foreach (Component c in components.ToArray()) {
					Behaviour b = c as Behaviour;
					if (b != null) Engine.refresh(b);
				}
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c._destroyed) return c;
			return null;
		}

		/// <summary>
		/// Inactive children are searched too in this stub, while Unity returns only components on
		/// active objects.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T c = GetComponent<T>();
			if (c != null) return c;
			foreach (Transform child in transform.children) {
				c = child.gameObject.GetComponentInChildren<T>();
				if (c != null) return c;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!r.type.IsAbstract && GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			components.Add(c);
			Behaviour b = c as Behaviour;
			if (b != null && !Engine.deferring) Engine.refresh(b);
			return c;
		}

		public void SendMessage(string methodName) { Engine.send(this, methodName, null, false, true); }
		public void SendMessage(string methodName, object value) { Engine.send(this, methodName, value, true, true); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Collider collider { get { return _gameObject.collider; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return _gameObject.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		[NonSerialized] internal bool _awoken, _started, _onEnabled;

		public bool enabled {
			get { return _enabled; }
			set { if (_enabled != value) { _enabled = value; Engine.refresh(this); } }
		}

		internal bool running { get { return !_destroyed && _enabled && _gameObject._active && _awoken && !_gameObject._isAsset; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal List<Coroutine> _routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startRoutine(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Engine.method(GetType(), methodName, 0).Invoke(this, null));
		}

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { target = this, name = methodName, time = Time.time + time }); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
