// Stand-in for the Unity engine's GameObject: components, active state, tag and layer, lookups
// and messages by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfRaw = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool dontDestroyOnLoad;
		[NonSerialized] readonly Transform mTransform;

		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which reports an error when
		/// a tag not defined in the project is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept as the layer in this stub, unlike Unity, which only accepts layers 0 to
		/// 31.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		// isCopy: made by Instantiate, which wakes the tree itself once it is whole.
		internal GameObject(string name, bool isCopy)
		{
			this.name = name;
			mTransform = new Transform();
			Attach(mTransform);
			if (!isCopy) Engine.Adopt(this);
			else isAsset = true;
		}

		internal void Attach(Component c)
		{
			c.mGameObject = this;
			components.Add(c);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfRaw; } }
		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = mTransform; t != null; t = t.parent)
					if (!t.gameObject.activeSelfRaw) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfRaw == value) return;
			bool wasActive = activeInHierarchy;
			activeSelfRaw = value;
			if (wasActive != activeInHierarchy) Engine.ActiveChanged(this, !wasActive);
		}

		public void SetActiveRecursively(bool state)
		{
			bool wasActive = activeInHierarchy;
			var before = new List<GameObject>();
			CollectTree(before);
			var states = new Dictionary<GameObject, bool>();
			foreach (GameObject g in before) states[g] = g.activeInHierarchy;
			foreach (GameObject g in before) g.activeSelfRaw = state;
			foreach (GameObject g in before)
				if (states[g] != g.activeInHierarchy) Engine.ActiveChangedSingle(g, g.activeInHierarchy);
		}

		internal void CollectTree(List<GameObject> into)
		{
			into.Add(this);
			foreach (Transform child in mTransform.children.ToArray()) child.gameObject.CollectTree(into);
		}

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			InitSerialized(c);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

		public T GetComponentInChildren<T>() where T : Component
		{
			var all = new List<Component>();
			CollectComponents(typeof(T), false, all);
			return all.Count > 0 ? (T)all[0] : null;
		}
		public T[] GetComponents<T>() where T : Component
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var all = new List<Component>();
			CollectComponents(typeof(T), includeInactive, all);
			return all.ConvertAll(c => (T)c).ToArray();
		}

		internal void CollectComponents(Type type, bool includeInactive, List<Component> into)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (type.IsInstanceOfType(c)) into.Add(c);
			foreach (Transform child in mTransform.children) child.gameObject.CollectComponents(type, includeInactive, into);
		}

		public void SendMessage(string methodName) { Messages.Send(this, methodName, Messages.NoArg, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, Messages.NoArg, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options); }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		// Finds an active object by name, or by a path of names ("Root/Child"; a leading '/' means a root).
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				if (parts.Length == 1 && !name.StartsWith("/")) return go;
				Transform t = go.transform;
				bool fits = true;
				for (int i = parts.Length - 2; i >= 0 && fits; i--)
				{
					t = t.parent;
					fits = t != null && t.gameObject.name == parts[i];
				}
				if (fits && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.activeInHierarchy && go.tag == tag) list.Add(go);
			return list.ToArray();
		}
	}
}
