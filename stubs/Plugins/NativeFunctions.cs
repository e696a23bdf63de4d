// Stand-in for the game's native device bridge (iOS/Android plug-in code): a phone-sized device with
// a content scale of 1; written for this project's build.
public static class NativeFunctions
{
	public static bool IsPad() { return false; }

	public static float GetContentsScaleFactor() { return 1f; }
}
