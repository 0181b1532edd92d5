using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test loads the start scene afresh with its own save folder and a fixed seed.
public abstract class TestBase : IDisposable
{
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected GameHost host;

	protected TestBase()
	{
		EngineHost.ThrowErrors = true;
		Debug.unityLogger.logEnabled = false;
		host = GameHost.Start(saveDir);
	}

	protected UserData User { get { return host.User; } }
	protected GameData Game { get { return host.Game; } }
	protected MobSlot Mob { get { return FieldControl.Instance.mobTeam.mobSlot; } }

	/// <summary>A new game through the intro and hero select, standing in town with the first hero.</summary>
	protected void StartInTown()
	{
		host.Boot();
		host.Go("charSelect");
		host.charSelect.ButtonActStart();
		host.Pump();
	}

	/// <summary>The same save folder loaded again, as the next start of the program.</summary>
	protected void Restart()
	{
		host = GameHost.Start(saveDir);
	}

	public void Dispose()
	{
		EngineHost.Clear();
		if (Directory.Exists(saveDir))
			Directory.Delete(saveDir, true);
	}
}
