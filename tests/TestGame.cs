using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game fresh, as a new process would: an empty world, the scripts' static fields back
/// to their defaults and a temporary persistentDataPath; then drives it with the example's commands.
/// </summary>
public sealed class TestGame : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    readonly Commands commands = new Commands();

    public TestGame()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Restart();
    }

    /// <summary>A new start of the program on the same saved data.</summary>
    public void Restart()
    {
        foreach (var type in typeof(SaveInformation).Assembly.GetTypes())
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsLiteral && !field.IsInitOnly && !type.ContainsGenericParameters)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        Commands.Boot();
    }

    /// <summary>Runs commands; returns what they print.</summary>
    public string Run(params string[] lines) => string.Concat(lines.Select(commands.Run));

    public static string Scene => SceneManager.GetActiveScene().name;

    public static GameObject Object(string name) => Loop.Live().First(g => g.name == name);

    public static T Find<T>(string name) => Object(name).GetComponent<T>();

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
