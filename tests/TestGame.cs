using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game fresh, as a new process would: an empty world, the scripts' static fields back
/// to their defaults and a temporary persistentDataPath.
/// </summary>
public sealed class TestGame : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public TestGame()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        foreach (var type in typeof(SaveInformation).Assembly.GetTypes())
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsLiteral && !field.IsInitOnly && !type.ContainsGenericParameters)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        Loop.Reset();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
