// Stand-in for the ClockStone AudioToolkit: every sound or music played is an AudioObject component on
// a new GameObject named after the audio id (no sound is made); category volumes are remembered;
// written for this project's build.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	// Sounds have no clips here: a sound (not music) ends by itself after this many seconds.
	internal const float SoundLength = 2f;

	static readonly Dictionary<string, float> sCategoryVolumes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
	static readonly List<AudioObject> sPlaying = new List<AudioObject>();
	static AudioObject sMusic;

	internal AudioController() { }

	public static AudioObject Play(string audioID) { return Launch(audioID, null, Vector3.zero, false, false); }
	public static AudioObject Play(string audioID, Transform parentObj) { return Launch(audioID, parentObj, parentObj != null ? parentObj.position : Vector3.zero, false, false); }
	public static AudioObject Play(string audioID, Vector3 worldPosition) { return Launch(audioID, null, worldPosition, true, false); }
	public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj) { return Launch(audioID, parentObj, worldPosition, true, false); }

	public static AudioObject PlayMusic(string audioID)
	{
		if (sMusic != null) sMusic.Stop(0f);
		sMusic = Launch(audioID, null, Vector3.zero, false, true);
		return sMusic;
	}

	// Fades the music out; false when no music was playing.
	public static bool StopMusic(float fadeOut)
	{
		if (sMusic == null || sMusic.stopping) return false;
		sMusic.Stop(fadeOut);
		sMusic = null;
		return true;
	}

	public static bool IsPlaying(string audioID)
	{
		sPlaying.RemoveAll(a => a == null);
		return sPlaying.Exists(a => a.audioID == audioID && !a.stopping);
	}

	public static float GetCategoryVolume(string name)
	{
		return name != null && sCategoryVolumes.TryGetValue(name, out float v) ? v : 1f;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		if (name != null) sCategoryVolumes[name] = volume;
	}

	static AudioObject Launch(string audioID, Transform parent, Vector3 position, bool placed, bool music)
	{
		var go = new GameObject(audioID ?? "");
		if (music) DontDestroyOnLoad(go);
		if (parent != null)
		{
			go.transform.position = placed ? position : parent.position;
			go.transform.parent = parent;
		}
		else go.transform.position = position;
		var obj = go.AddComponent<AudioObject>();
		obj.audioID = audioID;
		obj.isMusic = music;
		if (!music) obj.Stop(SoundLength, false);
		sPlaying.RemoveAll(a => a == null);
		sPlaying.Add(obj);
		return obj;
	}
}

public class AudioObject : MonoBehaviour
{
	[NonSerialized] internal string audioID;
	[NonSerialized] internal bool isMusic, stopping;

	internal AudioObject() { }

	// Fades out over fadeOutLength seconds, then goes away.
	public void Stop(float fadeOutLength) { Stop(fadeOutLength, true); }

	internal void Stop(float after, bool stopNow)
	{
		if (this == null) return;
		if (stopNow) stopping = true;
		CancelInvoke("End");
		if (after <= 0f) End();
		else Invoke("End", after);
	}

	void End()
	{
		stopping = true;
		if (gameObject != null) Destroy(gameObject);
	}
}

public static class ObjectPoolController
{
	public static void Destroy(GameObject obj)
	{
		if (obj != null) UnityEngine.Object.Destroy(obj);
	}
}

public class PoolableReference<T> where T : Component
{
	readonly T mObject;

	public PoolableReference(T reference) { mObject = reference; }

	// The object while it lives, else null.
	public T Get() { return mObject != null ? mObject : null; }
}
