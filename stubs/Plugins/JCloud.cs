// Stand-in for the JCloud iCloud plug-in: there is no iCloud here, so every document operation is
// finished at once and unsuccessful, with no result; written for this project's build.
using UnityEngine;

public class JCloudDocumentOperation
{
	internal JCloudDocumentOperation() { }

	public bool finished { get; internal set; } = true;
	public bool success { get; internal set; }
	public object result { get; internal set; }
}

public static class JCloudDocument
{
	public static JCloudDocumentOperation FileExists(string path) { return new JCloudDocumentOperation(); }

	public static JCloudDocumentOperation FileModificationDate(string path) { return new JCloudDocumentOperation(); }
}

public class JCloudManager
{
	static JCloudManager sShared;

	JCloudManager() { }

	public static JCloudManager GetSharedManager()
	{
		if (sShared == null)
		{
			sShared = new JCloudManager();
			Debug.Log("JCloudManager: iCloud is not available here.");
		}
		return sShared;
	}
}
