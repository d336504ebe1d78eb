using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a fresh engine, with saved data in a folder of its own.</summary>
public abstract class Scene : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected Scene()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		Host.Reset();
	}

	public void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	protected static GameObject Make(string name, Vector3 position = default, string tag = null, Transform parent = null)
	{
		GameObject go = Host.Create(name, parent, tag);
		go.transform.position = position;
		return go;
	}
}
