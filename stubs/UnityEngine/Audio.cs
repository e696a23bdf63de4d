// Stand-in for the Unity engine's audio: sources that remember what they were told to play (no sound is made).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal AudioClip() { }
	}

	public class AudioListener : Behaviour
	{
		internal AudioListener() { }
	}

	public class AudioSource : Behaviour
	{
		// Every clip played through PlayClipAtPoint, in order, for tests to read.
		internal static readonly List<(AudioClip clip, Vector3 position)> clipsPlayedAtPoint = new List<(AudioClip, Vector3)>();

		[System.NonSerialized] internal bool isPlaying;
		[System.NonSerialized] internal readonly List<AudioClip> oneShots = new List<AudioClip>();

		internal AudioSource() { }

		public AudioClip clip { get; set; }
		public bool loop { get; set; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { clipsPlayedAtPoint.Add((clip, position)); }

		// Plays until Stop (clips have no length here).
		public void Play() { isPlaying = clip != null; }
		public void PlayOneShot(AudioClip clip) { if (clip != null) oneShots.Add(clip); }
		public void Stop() { isPlaying = false; }
	}
}
