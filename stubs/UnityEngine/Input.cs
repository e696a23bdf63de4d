// Stand-in for the Unity engine's Input: keys, buttons, axes, mouse and touches as the host or a test sets them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, Menu = 319 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		internal Touch(int fingerId, TouchPhase phase, Vector2 position, Vector2 deltaPosition)
		{
			this.fingerId = fingerId;
			this.phase = phase;
			this.position = position;
			this.deltaPosition = deltaPosition;
		}

		public int fingerId { get; internal set; }
		public TouchPhase phase { get; internal set; }
		internal Vector2 position { get; set; }
		public Vector2 deltaPosition { get; internal set; }
	}

	public static class Input
	{
		// Held names, and the names that went down or up since the last EndFrame; keys and buttons apart.
		sealed class Switches
		{
			internal readonly HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			internal readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			internal readonly HashSet<string> up = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			internal void Set(string name, bool pressed)
			{
				if (pressed && held.Add(name)) down.Add(name);
				else if (!pressed && held.Remove(name)) up.Add(name);
			}
			internal void EndFrame() { down.Clear(); up.Clear(); }
			internal void Clear() { held.Clear(); EndFrame(); }
		}

		static readonly Switches sKeys = new Switches();
		static readonly Switches sButtons = new Switches();
		static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
		static Touch[] sTouches = new Touch[0];

		internal static string KeyName(KeyCode key)
		{
			switch (key)
			{
				case KeyCode.Escape: return "escape";
				case KeyCode.Menu: return "menu";
				default: return key.ToString().ToLowerInvariant();
			}
		}

		internal static void SetKey(string name, bool down) { sKeys.Set(name, down); }
		internal static void SetKey(KeyCode key, bool down) { sKeys.Set(KeyName(key), down); }
		internal static void SetButton(string name, bool down) { sButtons.Set(name, down); }
		internal static void SetAxis(string name, float value) { sAxes[name] = value; }
		internal static void SetTouches(Touch[] touches) { sTouches = touches != null ? (Touch[])touches.Clone() : new Touch[0]; }

		// Called by the frame loop at the end of each frame.
		internal static void EndFrame() { sKeys.EndFrame(); sButtons.EndFrame(); }

		internal static void ResetState()
		{
			sKeys.Clear();
			sButtons.Clear();
			sAxes.Clear();
			sTouches = new Touch[0];
			mousePosition = Vector3.zero;
		}

		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount { get { return sTouches.Length; } }

		/// <summary>
		/// An axis, button or key name that is not set up reads as 0 or false in this stub, unlike
		/// Unity, which throws an ArgumentException for unknown names.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return sAxes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static bool GetButtonDown(string buttonName) { return sButtons.down.Contains(buttonName); }
		public static bool GetKey(string name) { return sKeys.held.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return sKeys.down.Contains(KeyName(key)); }
		public static bool GetKeyDown(string name) { return sKeys.down.Contains(name); }
		public static bool GetKeyUp(string name) { return sKeys.up.Contains(name); }
		public static Touch GetTouch(int index) { return sTouches[index]; }
	}
}
