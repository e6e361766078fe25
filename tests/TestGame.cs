using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, on a save file of its own, and fails the test on any
// exception a script threw.
public abstract class GameTest : IDisposable
{
    protected string savePath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".txt");

    // save: the save file's lines (key=value); seed: the rolls' seed.
    protected void Start(string save = "", int seed = 1)
    {
        File.WriteAllText(savePath, save.Replace(' ', '\n'));
        Time.timeScale = 1;
        UnityEngine.Random.InitState(seed);
        Advertisement.result = ShowResult.Finished;
        Host.errors.Clear();
        Program.Output = new StringWriter();
        Program.Start(savePath);
    }

    // Runs command lines as the example reads them and gives what they printed.
    protected string Run(params string[] lines)
    {
        Program.Output = new StringWriter();
        foreach (string line in lines) Program.Run(line);
        return Program.Output.ToString();
    }

    protected static T Of<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }
    protected static PlayerController Hero { get { return Of<PlayerController>(Scene.Hero); } }
    protected static HireController Leader { get { return Of<HireController>(Scene.Leader); } }

    protected string Saved(string key)
    {
        foreach (string line in File.ReadAllLines(savePath))
            if (line.StartsWith(key + "=")) return line.Substring(key.Length + 1);
        return null;
    }

    public void Dispose()
    {
        File.Delete(savePath);
        Assert.Empty(Host.errors);
    }
}
