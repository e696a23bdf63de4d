// Stand-in for the Unity engine's legacy Animation: named states whose weights fade and whose times run each frame (nothing is posed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public class TrackedReference
	{
		internal TrackedReference() { }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal readonly string name;
		internal float fadeTarget, fadeSpeed;
		internal bool fading;

		internal AnimationState(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public bool enabled { get; set; }
		public int layer { get; set; }
		public float length { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float weight { get; set; }

		internal void FadeTo(float target, float fadeLength)
		{
			if (fadeLength <= 0f)
			{
				fading = false;
				weight = target;
				if (target <= 0f) Stop();
				return;
			}
			fadeTarget = target;
			fadeSpeed = Mathf.Abs(target - weight) / fadeLength;
			fading = true;
		}

		internal void Stop()
		{
			enabled = false;
			weight = 0f;
			time = 0f;
			fading = false;
		}
	}

	public sealed class Animation : Behaviour
	{
		// Clip names and lengths survive Instantiate; the states are made from them on first use.
		internal struct Clip { public string name; public float length; }
		internal Clip[] clips = new Clip[0];
		[NonSerialized] readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

		internal Animation() { }

		public AnimationCullingType cullingType { get; set; } = AnimationCullingType.BasedOnRenderers;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				// A name with no state makes a new one here (length 1 unless a clip of that name
				// is listed), where Unity's indexer returns null.
				if (!mStates.TryGetValue(name, out AnimationState state))
				{
					float length = 1f;
					foreach (Clip c in clips) if (c.name == name) length = c.length;
					mStates[name] = state = new AnimationState(name, length);
				}
				return state;
			}
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState target = this[animation];
			foreach (AnimationState s in mStates.Values)
				if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer) && (s.enabled || s.weight > 0f))
					s.FadeTo(0f, fadeLength);
			target.enabled = true;
			target.FadeTo(1f, fadeLength);
		}

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = this[animation];
			state.enabled = true;
			state.FadeTo(targetWeight, fadeLength);
		}

		// There are no bones to pose in the stand-in.
		public void Sample() { }

		internal void Tick(float dt)
		{
			foreach (AnimationState s in mStates.Values)
			{
				if (s.fading)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.fadeTarget, s.fadeSpeed * dt);
					if (s.weight == s.fadeTarget)
					{
						s.fading = false;
						if (s.fadeTarget <= 0f) s.Stop();
					}
				}
				// time only ever grows here: wrapMode is ignored and a state never loops, clamps
				// or stops at its length, unlike Unity.
				if (s.enabled) s.time += s.speed * dt;
			}
		}

		// Called by the frame loop once a frame.
		internal static void TickAll(float dt)
		{
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is Animation a && !a.destroyed && a.enabled) a.Tick(dt);
			}
		}
	}
}
