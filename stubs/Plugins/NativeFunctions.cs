// Stand-in for the game's native device bridge (iOS/Android plug-in code): whether the device is a
// tablet and its content scale, as the host sets them (a phone at scale 1 by default); written for
// this project's build.
public static class NativeFunctions
{
	static bool sPad;
	static float sContentsScale;

	static NativeFunctions() { Reset(); }

	internal static void Reset() { Set(false, 1f); }

	internal static void Set(bool pad, float contentsScale)
	{
		sPad = pad;
		sContentsScale = contentsScale;
	}

	public static bool IsPad() { return sPad; }

	public static float GetContentsScaleFactor() { return sContentsScale; }
}
