using System;
using System.IO;
using PPAP.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game from a clean scene, built by the host's own code, in a data folder of its own,
// and reads what the stand-ins print.
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// Console.SetOut and the environment variable below are process-wide, which is why tests never
    /// run in parallel.
    /// </summary>
    readonly TextWriter m_console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();
    protected readonly string DataDir = Directory.CreateTempSubdirectory("ppap-").FullName;
    protected GameScene Scene;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("PPAP_DATA_DIR", DataDir);
        Console.SetOut(Output);
        // A fixed seed makes every run of a test draw the same random sequence.
        UnityEngine.Random.InitState(0);
    }

    public void Dispose()
    {
        Console.SetOut(m_console);
        Directory.Delete(DataDir, true);
    }

    protected void Start()
    {
        Scene = new GameScene();
        Scene.Frame();
    }

    // From the main panel to a running board, past the tutorial of a first game.
    protected void Play()
    {
        Start();
        Assert.True(Scene.Click("play"));
        // Not asserted, so Play still goes on when no "ok" button is shown.
        Scene.Click("ok");
    }

    protected void Place(UNIT_TYPE type, int row, int col, bool hasCoin = false)
    {
        Scene.PPAP.GetCommands().AddCommand(new PPAPCommandNew(Scene.PPAP.GetUnitID(), type, row, col, hasCoin, 0, 0));
    }

    protected string Cell(int row, int col)
    {
        // A cell missing from the board reads as ".".
        return Scene.Board().TryGetValue((row, col), out string cell) ? cell : ".";
    }

    // The unit in a cell, or "." where there is none, hint or not.
    protected string Unit(int row, int col)
    {
        // A text starting with "*" marks a hint.
        return Cell(row, col).StartsWith("*") ? "." : Cell(row, col);
    }

    // Fills the column under the spawn cell, so that it stays full, and plays on to the result panel.
    protected void GameOver()
    {
        // Row 0 is left out; only rows below it in column 2 are filled.
        for (int row = 1; row < PPAPManager.GRID_ROW; ++row)
            Place(UNIT_TYPE.APPLE_PEN, row, 2);
        // The frame cap makes a game that never ends fail at the assert instead of hanging.
        for (int frame = 0; frame < 3600 && Scene.Panel() != "Result"; ++frame)
            Scene.Frame();
        Assert.Equal("Result", Scene.Panel());
    }

    // A PPAP made on the board, then the game played to its end: a game that scores 1.
    protected void PlayGameOfOnePPAP()
    {
        Play();
        Place(UNIT_TYPE.APPLE_PEN, 6, 0);
        Place(UNIT_TYPE.PINEAPPLE_PEN, 5, 0);
        GameOver();
        Assert.Equal(1, Scene.PPAP.GetPPAPScore());
    }

    protected static PlayerData DefaultData()
    {
        return JsonUtility.FromJson<PlayerData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Data", "player_data.json")));
    }

    protected PlayerData Saved()
    {
        return JsonUtility.FromJson<PlayerData>(File.ReadAllText(Path.Combine(DataDir, "player_data.dat")));
    }

    protected void Save(PlayerData data)
    {
        File.WriteAllText(Path.Combine(DataDir, "player_data.dat"), JsonUtility.ToJson(data));
    }
}
