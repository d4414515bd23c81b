using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tests share the engine's static state: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine with the host's scenes and assets, a fresh save folder, English
/// texts and the console captured; a test fails if an exception was printed.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Console.SetOut(output);
        EngineHost.Reset();
        Host.Player.Register();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception", Printed);
    }

    protected string Printed => output.ToString();

    /// <summary>Typed commands, as the host takes them: frames N, touch X Y, release, key space, click, type.</summary>
    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Player.Command(command);
    }

    protected static void Load(string scene) => EngineHost.LoadScene(scene);

    protected static GameObject Find(string name) => EngineHost.Find(name);

    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<UILabel>(name).text;
}
