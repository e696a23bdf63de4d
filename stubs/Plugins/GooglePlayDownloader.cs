// Stand-in for the Google Play OBB downloader plug-in: on Android when Application.platform says so; the expansion folder is
// the OBB_PATH environment variable, and its main expansion file is "main.obb" in that folder;
// fetching only logs; written for this project's build.
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	internal const string FolderVariable = "OBB_PATH";
	internal const string MainFile = "main.obb";

	public static bool RunningOnAndroid() { return Application.platform == RuntimePlatform.Android; }

	// The expansion folder, or null when OBB_PATH is not set.
	public static string GetExpansionFilePath()
	{
		string folder = Environment.GetEnvironmentVariable(FolderVariable);
		return string.IsNullOrEmpty(folder) ? null : folder;
	}

	// The main expansion file in the folder, or null when it is not there.
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (string.IsNullOrEmpty(expansionFilePath)) return null;
		string path = Path.Combine(expansionFilePath, MainFile);
		return File.Exists(path) ? path : null;
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: nothing to download here (put " + MainFile + " in the folder " + FolderVariable + " names).");
	}
}
