// Test helpers: a fresh game on the engine stand-in, started by the example host as `dotnet run --project example` does.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Assets.Scripts;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A prefs file of its own per test, so no saved game leaks from one test into the next;
    /// Dispose deletes it.
    /// </summary>
    private readonly string _prefsPath = Path.Combine(Path.GetTempPath(), "wizard-swipe-tests-" + Guid.NewGuid().ToString("N") + ".txt");
    private readonly StringWriter _output = new StringWriter();
    private readonly StringWriter _errors = new StringWriter();
    private readonly TextWriter _standardOutput = Console.Out;
    private readonly TextWriter _standardError = Console.Error;

    protected GameTest()
    {
        // Console redirection is process-wide, which is why the assembly turns off parallel tests;
        // anything on standard error fails the test in Dispose.
        Console.SetOut(_output);
        Console.SetError(_errors);
        EngineHost.PlayerPrefsPath = _prefsPath;
    }

    // What the game printed on standard output (analytics events, opened addresses)
    protected string Output => _output.ToString();

    // Starts the game as the host does, with the game's statics as a new process has them
    protected static void StartGame()
    {
        // The engine is reset before the statics, so GameHost.Start finds both as a new process
        // would.
        EngineHost.Reset();
        ResetStatics();
        GameHost.Start();
    }

    // From the intro to the level map (or the tutorial on a first game)
    protected static void StartGameAndTap()
    {
        StartGame();
        GameHost.Wait(3.5f);
        GameHost.Tap(0.5f, 0.5f);
    }

    // A game saved as Save.WriteOnDisk leaves it: gold, sound and music on, one level per progress value (the last one open)
    protected static void SavedGame(long gold, params int[] levelProgress)
    {
        PlayerPrefs.SetInt(Save.PlayerPrefsFirstGame, Save.NotFirstGameConst);
        PlayerPrefs.SetInt(Save.PlayerPrefsSaveVersion, 4);
        PlayerPrefs.SetString(Save.PlayerPrefsGold, gold.ToString());
        PlayerPrefs.SetFloat(Save.PlayerPrefsSoundVolume, 1f);
        PlayerPrefs.SetFloat(Save.PlayerPrefsMusicVolume, 1f);
        PlayerPrefs.SetInt(Save.PlayerPrefsUnlockedLevels, levelProgress.Length);
        // The last level is the index of the last progress value: three values open level 2.
        PlayerPrefs.SetInt(Save.PlayerPrefsLastLevel, levelProgress.Length - 1);
        for (int i = 0; i < levelProgress.Length; i++)
        {
            PlayerPrefs.SetInt(Save.PlayerPrefsLevelProgress + i, levelProgress[i]);
        }
    }

    protected static void ResetStatics()
    {
        // Compiler-generated types (names starting with "<") and open generic types are skipped;
        // an open generic type's statics can't be set without type arguments.
        foreach (var type in typeof(Main).Assembly.GetTypes().Where(type => !type.Name.StartsWith("<") && !type.ContainsGenericParameters))
        {
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Constants and readonly fields are left alone; the type initializer rerun below
                // gives readonly fields their values again.
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            if (type.TypeInitializer != null)
            {
                // reflection won't run a type initializer twice; a call from IL does
                var rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
                var il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
    }

    public void Dispose()
    {
        Console.SetOut(_standardOutput);
        Console.SetError(_standardError);
        EngineHost.Reset();
        File.Delete(_prefsPath);
        // The console is restored and the file deleted before the assert, so a failing game still
        // cleans up.
        Assert.True(_errors.ToString() == "", "the game failed: " + _errors);
    }
}
