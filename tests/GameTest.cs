using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world with its own data folder.
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = DataPath;
	}

	// A device the game's quality check rates by its figures: Medium on the 960 x 640 screen, Low on a far bigger one.
	protected static void MidRangePhone() { EngineHost.SetDevice("Phone", "Adreno (TM) 305", 512, 4000, 30, 4, 1024); }

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
	}
}
