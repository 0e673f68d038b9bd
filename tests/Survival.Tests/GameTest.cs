using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a clean engine with its own save folder, as a fresh install would; Boot starts the game
// the way the host does and runs it until its interface is loaded.
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "survival-tests", Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Output = new StringWriter();
    private Commands commands;

    protected GameTest()
    {
        Restart();
    }

    // A new start of the program on the same save folder.
    protected void Restart()
    {
        EngineLoop.Reset(DataPath);
        SetStatic(typeof(ParseObjects), "_instance", null);
        SetStatic(typeof(MyPlayer), "_instance", null);
        SetStatic(typeof(Events), "eventsInstance", null);
        commands = new Commands(Output);
    }

    protected static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    protected void Boot()
    {
        bool loaded = false;
        Events.instance.AddListener<EventUILoaded>(e => loaded = true);
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Boot);
        Assert.True(EngineLoop.RunUntil(() => loaded, 60f), "the interface did not load");
        EngineLoop.Run(1f);
    }

    protected static void Run(float seconds)
    {
        EngineLoop.Run(seconds);
    }

    protected void Tap(string target, params string[] args)
    {
        commands.Tap(target, args);
    }

    protected string Screen()
    {
        var before = Output.GetStringBuilder().Length;
        commands.Screen();
        return Output.ToString().Substring(before);
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset(null);
        try
        {
            Directory.Delete(DataPath, true);
        }
        catch (IOException)
        {
        }
    }
}
