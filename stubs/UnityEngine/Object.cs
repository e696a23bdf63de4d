// Stand-in for the Unity engine's Object, its attributes and the small enums that go with it:
// names, instance ids, destroy, instantiate (deep copy of the object tree) and the engine's null rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Destroyed objects compare equal to null and convert to false, as in Unity, and Instantiate
	/// deep-copies serialized fields by reflection, remapping references inside the copied tree;
	/// several of the enums keep only some of Unity's members.
	/// </summary>
	public enum HideFlags { None = 0, HideAndDontSave = 13 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	/// <summary>
	/// Both attributes drop their arguments here, while Unity's keep them, and Unity's AddComponent
	/// adds the types named by RequireComponent.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public class Object
	{
		static int sNextId;
		[NonSerialized] readonly int mInstanceId = ++sNextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string mName = "";

		public string name
		{
			get { return this is Component c ? c.gameObject.mName : mName; }
			set { if (this is Component c) c.gameObject.mName = value; else mName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return mInstanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return mInstanceId; }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// On a child object the root of its hierarchy is marked here, whereas Unity accepts
			// only root objects and logs a warning for others.
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindLive(type)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindLive(type);
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, (position, rotation)); }

		// Copies the whole tree of the original's GameObject (or the object itself for assets), placed at the
		// pose when given, then wakes the copy. References to objects inside the copied tree point at their copies.
		internal static Object Clone(Object original, Transform parent, (Vector3 position, Quaternion rotation)? pose = null)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object flat = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, flat, null);
				flat.name = original.name + "(Clone)";
				return flat;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copyGo = CopyTree(srcGo, map);
			foreach (var pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			copyGo.name = srcGo.name + "(Clone)";
			if (parent != null) copyGo.transform.SetParentKeepLocal(parent);
			if (pose != null) { copyGo.transform.position = pose.Value.position; copyGo.transform.rotation = pose.Value.rotation; }
			Engine.Adopt(copyGo);
			return map.TryGetValue(original, out Object result) ? result : copyGo;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfRaw = src.activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyLocal(src.transform);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParentKeepLocal(go.transform);
			}
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> sFieldCache = new Dictionary<Type, List<FieldInfo>>();
		static List<FieldInfo> CopiedFields(Type type)
		{
			if (sFieldCache.TryGetValue(type, out var list)) return list;
			list = new List<FieldInfo>();
			Assembly engine = typeof(Object).Assembly;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == engine;
					if (!serialized || !IsSerializable(f.FieldType)) continue;
					list.Add(f);
				}
			}
			sFieldCache[type] = list;
			return list;
		}

		// A new script's serialized fields left null get what the engine's serializer gives them:
		// empty arrays and lists, and new instances of serializable classes.
		internal static void InitSerialized(Object o)
		{
			foreach (FieldInfo f in CopiedFields(o.GetType()))
			{
				if (f.GetValue(o) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
				Type t = f.FieldType;
				if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
				else if (t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && !t.IsAbstract
					&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					f.SetValue(o, Activator.CreateInstance(t, true));
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in CopiedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static readonly MethodInfo sMemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// Values are copied as the engine serializes them: serializable classes by value, objects of the copied tree remapped.
		static object CopyValue(object value, Dictionary<Object, Object> map, int depth = 0)
		{
			if (value == null) return null;
			if (value is Object o) return map != null && map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array arr)
			{
				Array na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth), i);
				return na;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) nl.Add(CopyValue(item, map, depth));
				return nl;
			}
			Type type = value.GetType();
			if (type.IsClass && type != typeof(string) && type.IsSerializable && !(value is IEnumerable) && depth < 7)
			{
				object copy = sMemberwiseClone.Invoke(value, null);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}
	}
}
