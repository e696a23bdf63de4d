// The stand-in engine's message lookup (no Unity API): finds a script's method by name as the engine
// does (public or private, its own class first, then the base classes) and converts the argument.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		internal static readonly object NoArg = new object();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> sLifecycle = new Dictionary<(Type, string), MethodInfo>();

		static IEnumerable<Type> Hierarchy(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				yield return t;
		}

		// The most-derived parameterless declaration of a message.
		internal static MethodInfo FindLifecycle(Type type, string message)
		{
			if (sLifecycle.TryGetValue((type, message), out MethodInfo cached)) return cached;
			MethodInfo found = null;
			foreach (Type t in Hierarchy(type))
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == message && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) { found = m; break; }
				if (found != null) break;
			}
			sLifecycle[(type, message)] = found;
			return found;
		}

		// The method that takes the message: with an argument, the first one whose parameter fits it,
		// else a parameterless one; without, a parameterless one.
		internal static MethodInfo Find(Type type, string name, object arg, out object[] args)
		{
			MethodInfo noParam = null;
			var seen = new HashSet<string>();
			foreach (Type t in Hierarchy(type))
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					string sig = string.Join(",", Array.ConvertAll(ps, p => p.ParameterType.FullName));
					if (!seen.Add(sig)) continue;
					if (ps.Length == 0) { if (noParam == null) noParam = m; continue; }
					if (ps.Length == 1 && arg != NoArg && TryConvert(arg, ps[0].ParameterType, out object converted))
					{
						args = new[] { converted };
						return m;
					}
				}
			}
			args = Array.Empty<object>();
			return noParam;
		}

		static bool TryConvert(object arg, Type target, out object converted)
		{
			converted = arg;
			if (arg == null) return !target.IsValueType || Nullable.GetUnderlyingType(target) != null;
			Type source = arg.GetType();
			if (target.IsAssignableFrom(source)) return true;
			if (source.IsEnum && (target == typeof(int) || target == typeof(long))) { converted = Convert.ChangeType(arg, target); return true; }
			if (target.IsEnum && (source == typeof(int))) { converted = Enum.ToObject(target, arg); return true; }
			if ((source == typeof(int) || source == typeof(long) || source == typeof(short) || source == typeof(byte) || source == typeof(double))
				&& (target == typeof(float) || target == typeof(double)))
			{ converted = Convert.ChangeType(arg, target); return true; }
			return false;
		}

		internal static object Invoke(MonoBehaviour target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException ?? e;
				Debug.LogError(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
				EngineHost.exceptions.Add(inner);
				return null;
			}
		}

		// Calls the named method on one script; a coroutine method starts as a coroutine.
		internal static object Call(MonoBehaviour target, string name, object arg, out bool found)
		{
			MethodInfo m = Find(target.GetType(), name, arg, out object[] args);
			found = m != null;
			return found ? Invoke(target, m, args) : null;
		}

		internal static void Send(GameObject go, string name, object arg, SendMessageOptions options)
		{
			bool received = false;
			if (go != null && go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					object result = Call(mb, name, arg, out bool found);
					received |= found;
					if (result is IEnumerator e && !mb.destroyed) Coroutines.Start(mb, e, name);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
