using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene in static state, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as example/ does: the web API stand-in on the LocalTestServer address, a new
// device's data folder and the scene, then runs frames until the lobby is up.
public static class TestGame
{
	static WebApiServer s_server;
	public static WebApiServer server { get { return s_server; } }

	public static void Start(string tutorialStep = "Complete")
	{
		if (s_server == null)
		{
			s_server = new WebApiServer();
			s_server.Start("http://localhost:80/htdocs/gamepvp/");
		}
		string dir = Path.Combine(Path.GetTempPath(), "gametest" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
		Environment.SetEnvironmentVariable("GAME_TUTORIAL_STEP", tutorialStep);
		GameServerManager.Inst.isConnected = true;
		Restart();
	}

	// The program started again on the same device.
	public static void Restart()
	{
		Engine.Reset();
		Scene.Build();
		Until(() => Find("Lobby").activeSelf);
	}

	// Runs frames until done, for at most that many frames.
	public static void Until(Func<bool> done, int frames = 1000)
	{
		for (int i = 0; i < frames && !done(); i++) Engine.RunFrames(1);
		Assert.True(done());
	}

	// An active object of that name first, else an inactive one.
	public static GameObject Find(string name) { return Host.Find(name); }

	public static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }
}
