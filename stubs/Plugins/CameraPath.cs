// Stand-in for the Camera Path plug-in (bezier camera paths): the animator remembers whether it was
// told to play and which path it has; no camera is moved; written for this project's build.
using System;
using UnityEngine;

public class CameraPathBezier : MonoBehaviour
{
	internal CameraPathBezier() { }

	public Transform target;
}

public class CameraPathBezierAnimator : MonoBehaviour
{
	[NonSerialized] internal bool isPlaying;
	[NonSerialized] CameraPathBezier mBezier;

	internal CameraPathBezierAnimator() { }

	// The path on this object (one is added when there is none).
	public CameraPathBezier bezier
	{
		get
		{
			if (mBezier == null) mBezier = GetComponent<CameraPathBezier>() ?? gameObject.AddComponent<CameraPathBezier>();
			return mBezier;
		}
		set { mBezier = value; }
	}

	public void Play() { isPlaying = true; }

	public void Stop() { isPlaying = false; }
}
