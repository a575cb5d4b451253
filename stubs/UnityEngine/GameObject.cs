// Stand-in for the Unity engine's GameObject (UnityEngine): name, tag, active state, components, tag search and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform _transform;
		internal bool activeSelfField = true;
		// asset: a prefab (never updated or found); pending: Awake deferred until the scene build ends; keep: DontDestroyOnLoad.
		internal bool asset, pending, keep;

		/// <summary>
		/// Any string is accepted as a tag in this stub. Unity rejects a tag that is not defined in
		/// the project's tag list, both here and in the tag searches below.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			if (register) Host.RegisterObject(this);
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return activeSelfField; } }

		public bool activeInHierarchy
		{
			get
			{
				if (asset || destroyed) return false;
				for (Transform t = _transform; t != null; t = t.parentField)
					if (!t.go.activeSelfField) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			activeSelfField = value;
			Host.Refresh(this, true);
		}

		public T AddComponent<T>() where T : Component { return (T)Host.AddComponent(this, typeof(T)); }
		public Component AddComponent(Type componentType) { return Host.AddComponent(this, componentType); }

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed) return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(_transform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.go.activeInHierarchy) return;
			foreach (Component c in t.go.components)
				if (c is T && !c.destroyed) list.Add((T)(object)c);
			foreach (Transform child in t.children) Collect(child, includeInactive, list);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Host.SendMessage(this, methodName, value, options);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { Host.SendMessage(this, methodName, null, options); }

		/// <summary>
		/// This stub matches the whole name exactly. Unity's Find also takes a path with '/' that
		/// walks down the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Host.objects)
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Host.objects)
				if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
