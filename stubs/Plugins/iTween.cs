// Stand-in for the iTween tweening library: ValueTo, MoveTo, ScaleTo and RotateAdd run for real over
// the frame loop (each tween is an iTween component on its object, stepped in Update), with callbacks
// given as delegates or as method names; written for this project's build.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only easeOutQuint and linear exist here, where iTween's EaseType has many more curves; any
	/// other name is logged and falls back to the default ease.
	/// </summary>
	public enum EaseType
	{
		easeOutQuint,
		linear
	}

	enum Kind { Value, Move, Scale, Rotate }

	Kind mKind;
	Dictionary<string, object> mArgs;
	float mDuration, mDelay, mClock, mLastReal;
	int mEase = -1;
	bool mIsLocal, mUnscaled, mStarted, mDone;
	object mFrom, mTo;
	Vector3 mStartVec, mEndVec, mRotated;

	internal iTween() { }

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		if (args == null) return table;
		if (args.Length % 2 != 0) Debug.LogError("iTween.Hash: the arguments must come in name, value pairs.");
		for (int i = 0; i + 1 < args.Length; i += 2)
			if (args[i] != null) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>
	/// ValueTo here needs no from, to or onupdate. A missing end becomes null, or 0 when the other
	/// end is a number. iTween instead logs an error and makes no tween when any of the three is
	/// missing.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }

	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Finish();
	}

	static void Launch(GameObject target, Hashtable table, Kind kind)
	{
		if (target == null)
		{
			Debug.LogWarning("iTween: the target object is missing; no tween was made.");
			return;
		}
		var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		if (table != null)
			foreach (DictionaryEntry e in table) if (e.Key != null) args[e.Key.ToString()] = e.Value;
		var tween = target.AddComponent<iTween>();
		tween.mKind = kind;
		tween.mArgs = args;
		tween.mDuration = Mathf.Max(0f, Num(args, "time", 1f));
		tween.mDelay = Mathf.Max(0f, Num(args, "delay", 0f));
		tween.mIsLocal = Flag(args, "islocal");
		tween.mUnscaled = Flag(args, "ignoretimescale");
		tween.mEase = ParseEase(args.TryGetValue("easetype", out object ease) ? ease : null);
		tween.mLastReal = Time.realtimeSinceStartup;
		if (kind == Kind.Value)
		{
			args.TryGetValue("from", out tween.mFrom);
			args.TryGetValue("to", out tween.mTo);
			if (IsNumber(tween.mFrom) || IsNumber(tween.mTo))
			{
				tween.mFrom = ToFloat(tween.mFrom, 0f);
				tween.mTo = ToFloat(tween.mTo, 0f);
			}
		}
	}

	internal void Finish()
	{
		if (mDone) return;
		mDone = true;
		Destroy(this);
	}

	// -1: none given (an exponential ease-out, iTween's usual default).
	static int ParseEase(object value)
	{
		if (value is EaseType et) return (int)et;
		if (value is string s && Enum.TryParse(s, true, out EaseType parsed)) return (int)parsed;
		if (value != null) Debug.LogWarning("iTween: unknown easetype '" + value + "'.");
		return -1;
	}

	static float Ease(int ease, float t)
	{
		switch (ease)
		{
			case (int)EaseType.linear: return t;
			case (int)EaseType.easeOutQuint: { float u = 1f - t; return 1f - u * u * u * u * u; }
			default: return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
		}
	}

	static bool IsNumber(object o) { return o is float || o is double || o is int || o is long || o is short || o is decimal; }
	static float ToFloat(object o, float fallback) { return IsNumber(o) ? Convert.ToSingle(o) : fallback; }
	static float Num(Dictionary<string, object> args, string key, float fallback) { return args.TryGetValue(key, out object v) ? ToFloat(v, fallback) : fallback; }
	static bool Flag(Dictionary<string, object> args, string key) { return args.TryGetValue(key, out object v) && v is bool b && b; }

	void Update()
	{
		if (mDone) return;
		float now = Time.realtimeSinceStartup;
		mClock += mUnscaled ? now - mLastReal : Time.deltaTime;
		mLastReal = now;
		if (mClock < mDelay) return;
		if (!mStarted)
		{
			mStarted = true;
			Begin();
			Callback("onstart", mKind == Kind.Value ? mFrom : 0f);
			if (mDone) return;
		}
		float run = mClock - mDelay;
		float percent = mDuration > 0f ? Mathf.Clamp01(run / mDuration) : 1f;
		object value = Apply(Ease(mEase, percent));
		bool last = percent >= 1f;
		if (last) Finish();
		Callback("onupdate", value);
		if (last) Callback("oncomplete", value);
	}

	void Begin()
	{
		if (mKind != Kind.Value)
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.mKind == mKind && other.mStarted && !other.mDone) other.Finish();
		Transform t = transform;
		switch (mKind)
		{
			case Kind.Move:
				mStartVec = mIsLocal ? t.localPosition : t.position;
				mEndVec = Target("position", mStartVec, mIsLocal ? (Func<Transform, Vector3>)(x => x.localPosition) : x => x.position);
				break;
			case Kind.Scale:
				mStartVec = t.localScale;
				mEndVec = Target("scale", mStartVec, x => x.localScale);
				break;
			case Kind.Rotate:
				mStartVec = Vector3.zero;
				mEndVec = Target("amount", Vector3.zero, x => x.eulerAngles);
				mRotated = Vector3.zero;
				break;
		}
	}

	Vector3 Target(string key, Vector3 current, Func<Transform, Vector3> fromTransform)
	{
		Vector3 v = current;
		if (mArgs.TryGetValue(key, out object given))
		{
			if (given is Vector3 v3) v = v3;
			else if (given is Vector2 v2) v = new Vector3(v2.x, v2.y, current.z);
			else if (given is Transform tr && tr != null) v = fromTransform(tr);
		}
		v.x = Num(mArgs, "x", v.x);
		v.y = Num(mArgs, "y", v.y);
		v.z = Num(mArgs, "z", v.z);
		return v;
	}

	// Sets the tweened property for an eased fraction; returns the value handed to callbacks.
	object Apply(float e)
	{
		Transform t = transform;
		switch (mKind)
		{
			case Kind.Value:
				if (mFrom is float f0 && mTo is float f1) return f0 + (f1 - f0) * e;
				if (mFrom is Vector3 a3 && mTo is Vector3 b3) return a3 + (b3 - a3) * e;
				if (mFrom is Vector2 a2 && mTo is Vector2 b2) return a2 + (b2 - a2) * e;
				if (mFrom is Color c0 && mTo is Color c1)
					return new Color(c0.r + (c1.r - c0.r) * e, c0.g + (c1.g - c0.g) * e, c0.b + (c1.b - c0.b) * e, c0.a + (c1.a - c0.a) * e);
				return e >= 1f ? mTo : mFrom;
			case Kind.Move:
				{
					Vector3 p = mStartVec + (mEndVec - mStartVec) * e;
					if (mIsLocal) t.localPosition = p; else t.position = p;
					return e;
				}
			case Kind.Scale:
				t.localScale = mStartVec + (mEndVec - mStartVec) * e;
				return e;
			default:
				{
					Vector3 total = mEndVec * e;
					Vector3 step = total - mRotated;
					mRotated = total;
					Space space = mArgs.TryGetValue("space", out object sp) && sp is Space s ? s : Space.Self;
					if (space == Space.Self) t.localRotation = t.localRotation * Quaternion.Euler(step);
					else t.rotation = Quaternion.Euler(step) * t.rotation;
					return e;
				}
		}
	}

	// A callback is a delegate (called with the value when it takes one) or a method name sent to
	// its target object ("<name>target", default this object) with "<name>params" or, for onupdate, the value.
	void Callback(string name, object value)
	{
		if (!mArgs.TryGetValue(name, out object cb) || cb == null) return;
		bool hasParams = mArgs.TryGetValue(name + "params", out object extra);
		if (cb is string method)
		{
			GameObject target = mArgs.TryGetValue(name + "target", out object tg) && tg is GameObject g ? g : gameObject;
			if (target == null) return;
			object arg = hasParams ? extra : name == "onupdate" && mKind == Kind.Value && value != null ? value : Messages.NoArg;
			Messages.Send(target, method, arg, SendMessageOptions.DontRequireReceiver);
			return;
		}
		if (cb is Action plain) { plain(); return; }
		if (cb is Action<float> af && value is float fv && !hasParams) { af(fv); return; }
		if (cb is Delegate d) CallDelegate(d, hasParams ? extra : value);
	}

	static void CallDelegate(Delegate d, object value)
	{
		ParameterInfo[] ps = d.Method.GetParameters();
		object[] args;
		if (ps.Length == 0) args = Array.Empty<object>();
		else if (ps.Length == 1)
		{
			Type pt = ps[0].ParameterType;
			if (value != null && pt.IsInstanceOfType(value)) args = new[] { value };
			else if (pt == typeof(float) && IsNumber(value)) args = new object[] { Convert.ToSingle(value) };
			else args = new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
		}
		else
		{
			Debug.LogError("iTween: a callback must take at most one argument.");
			return;
		}
		try { d.DynamicInvoke(args); }
		catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}
}
