using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays in a working directory of its own (a copy of Assets/) with its own PlayerPrefs
/// folder, so that no run changes tracked files; the engine starts empty.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly string s_repo = FindRepo();
    readonly string m_work;
    readonly string m_oldDirectory;
    protected readonly StringWriter m_log = new StringWriter();
    protected readonly Player m_player = new Player();

    protected GameTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        m_oldDirectory = Directory.GetCurrentDirectory();
        m_work = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        CopyFolder(Path.Combine(s_repo, "Assets"), Path.Combine(m_work, "Assets"));
        Directory.SetCurrentDirectory(m_work);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(m_work, "PersistentData"));
        EngineLoop.Reset();
        PlayerPrefs.Reload();
        Debug.output = m_log;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Debug.output = Console.Out;
        Directory.SetCurrentDirectory(m_oldDirectory);
        Directory.Delete(m_work, true);
    }

    protected string Log
    {
        get { return m_log.ToString(); }
    }

    // A new start of the game: the scene again, with what the last run saved.
    protected void Restart(string scene)
    {
        EngineLoop.Reset();
        PlayerPrefs.Reload();
        m_player.Start(scene);
    }

    static string FindRepo()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.csproj")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    static void CopyFolder(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string folder in Directory.GetDirectories(from))
            CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
    }
}
