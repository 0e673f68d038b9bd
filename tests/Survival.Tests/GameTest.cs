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
        SetStatic(typeof(Survival.Incendent.AtomicActionChecker), "GameActive", false);
        SetStatic(typeof(MyNetworkTime), "_instance", null);
        SetStatic(typeof(MyIAP), "_instance", null);
        SetStatic(typeof(MApplication), "_instance", null);
        SetStatic(typeof(MyAppodeal), "_instance", null);
        SetStatic(typeof(MyOpenURL), "_instance", null);
        SetStatic(typeof(MySound), "sounds", null);
        SetStatic(typeof(MyMusic), "musics", null);
        SetStatic(typeof(SaveController), "_currentSlot", -1);
        SetStatic(typeof(Survival.Save.PetsData), "_path", Application.persistentDataPath + "/data/");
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

    // The game saves on background threads (LoadSaveHelper, SaveController): waits until the save folder shows
    // what the condition asks and no save is half done (no Temp file left), twice in a row.
    protected void WaitForSave(Func<bool> saved)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int quiet = 0; quiet < 2; )
        {
            Assert.True(clock.ElapsedMilliseconds < 10000, "the save did not reach the disk");
            System.Threading.Thread.Sleep(20);
            bool writing = Directory.GetFiles(DataPath, "*Temp.xml", SearchOption.AllDirectories).Length > 0
                || File.Exists(Path.Combine(DataPath, "tempSaveSlot.bin"));
            quiet = !writing && saved() ? quiet + 1 : 0;
        }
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

    // The game's save threads may still write when a test ends (an exception on one would end the run), so the
    // folders stay until the next run starts.
    static GameTest()
    {
        string root = Path.Combine(Path.GetTempPath(), "survival-tests");
        if (Directory.Exists(root)) Directory.Delete(root, true);
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset(null);
    }
}
