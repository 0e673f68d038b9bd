using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a clean engine with its own save folder, as a fresh install would; Boot starts the game
// the way the host does and runs it until its interface is loaded.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new folder for each test instance, so no test reads another's saves.
    /// </summary>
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
        // Clears the singletons the game keeps between scenes, so the next Boot builds them again
        // as on a first start. A singleton added to the game needs a line here too.
        EngineLoop.Reset(DataPath);
        UnityEngine.Random.InitState(0); // the same draws at each start, so the tests repeat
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
        // This runs after the engine reset, so the path is read from the engine as this start sets
        // it. Moved above the reset, it would keep the previous start's value.
        SetStatic(typeof(Survival.Save.PetsData), "_path", Application.persistentDataPath + "/data/");
        // All starts write to the same Output, so its text grows over restarts. Screen returns
        // only what its own call adds.
        commands = new Commands(Output);
    }

    protected static void SetStatic(Type type, string field, object value)
    {
        // GetField returns null for a name it cannot find, so a renamed field fails every test at
        // its start.
        type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    protected void Boot()
    {
        bool loaded = false;
        // The listener is added before the scene loads, so the event cannot fire before anyone
        // listens.
        Events.instance.AddListener<EventUILoaded>(e => loaded = true);
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Boot);
        Assert.True(EngineLoop.RunUntil(() => loaded, 60f), "the interface did not load");
        // One more second, so that what the loaded interface starts has run.
        EngineLoop.Run(1f);
    }

    // The player starts a new game from the menu, and skips its tutorial where the test is not about it.
    protected void NewGame(bool skipTutorial)
    {
        Boot();
        Tap("PanelMenu.BtnNewGameClick");
        Run(6f);
        if (!skipTutorial) return;
        Tap("TutorialController.SkipTutorial");
        Run(1f);
    }

    // The player pushes the stick towards the place until that near (or until the condition holds).
    protected void WalkTo(Vector3 place, float near = 1.5f, Func<bool> until = null)
    {
        // At most 200 steps of 0.25 s, about 50 s of game time. Then it lets go without checking
        // that the player arrived.
        for (int i = 0; i < 200; i++)
        {
            Vector3 way = place - SceneIsland.instance.player.position;
            // Height is left out, so slopes and the player's own height do not count toward the
            // distance.
            way.y = 0f;
            if (way.magnitude < near || (until != null && until())) break;
            Vector3 right = Camera.main.transform.right, forward = Camera.main.transform.forward;
            // The camera's axes are flattened to the ground before they are normalized, so the
            // stick follows the view whatever the camera's tilt.
            right.y = forward.y = 0f;
            way.Normalize();
            // Stick values run from -100 to 100 on each axis. A way halfway between right and
            // forward gives "70,70": 100 × 0.707, cut to an int.
            Tap("Joystick.OnDrag", (int)(100f * Vector3.Dot(way, right.normalized)) + "," + (int)(100f * Vector3.Dot(way, forward.normalized)));
            Run(0.25f);
        }
        // Released even when the loop runs out of steps.
        Tap("Joystick.OnPointerUp", "0,0");
    }

    protected void WalkTo(string place)
    {
        WalkTo(GameObject.Find(place).transform.position);
        Run(0.5f);
    }

    // The player pushes the stick that way for a while, or until the condition holds, then lets it go.
    protected void Walk(string stick, float seconds)
    {
        Tap("Joystick.OnDrag", stick);
        Run(seconds);
        Tap("Joystick.OnPointerUp", "0,0");
    }

    protected void WalkUntil(string stick, Func<bool> condition)
    {
        Tap("Joystick.OnDrag", stick);
        Assert.True(EngineLoop.RunUntil(condition, 30f), "never got there");
        Tap("Joystick.OnPointerUp", "0,0");
    }

    // The action button, pressed until what it gathers is done.
    protected void GatherUntil(Func<bool> done)
    {
        // At most 20 presses, 2 s apart; a gather that needs more ends without a failure here.
        for (int i = 0; i < 20 && !done(); i++)
        {
            Tap("PanelInteraction.BtnActionClick");
            Run(2f);
        }
    }

    // The tree east of the spawn point: the player walks to it and cuts it down.
    protected GameObject CutTheTree()
    {
        GameObject tree = GameObject.Find("Tree");
        // It walks east until the action button shows the axe, that is, until the tree is in
        // reach.
        WalkUntil("100,0", () => SceneController.instance.panelInteraction.imgAction.sprite.name == "spAxe");
        GatherUntil(() => !tree.activeSelf);
        return tree;
    }

    protected static int Count(string item)
    {
        return MyPlayer.instance.items.GetItemsCountWithName(item);
    }

    protected static float Stat(StatEnum stat)
    {
        return MyPlayer.instance.stats.GetStatValue(stat);
    }

    protected static bool Near(Vector3 a, Vector3 b)
    {
        // The tolerance of 0.5 units also covers small height differences, as in a stored
        // position.
        return Vector3.Distance(a, b) < 0.5f;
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
        // quiet counts checks in a row that found the save done. Any check that finds a write
        // under way sets it back to 0.
        for (int quiet = 0; quiet < 2; )
        {
            // This limit is real time from the Stopwatch, not engine time, because the save
            // threads do not run on the engine loop.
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
        // The length is taken before the call, so only this screen's text is returned.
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
        // The folder stays on disk; the static constructor removes it on the next run.
        EngineLoop.Reset(null);
    }
}

// An NTP server on this machine that MyNetworkTime asks at each start (SURVIVAL_NTP_SERVER): it answers a
// fixed date, which a test moves on to let time pass between two starts.
public sealed class LocalNtp : IDisposable
{
    /// <summary>
    /// Read on each request, so a change is seen at the next start's query.
    /// </summary>
    public DateTime Now = new DateTime(2030, 6, 3, 10, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// Port 0 lets the system choose a free port; the constructor reads it back for the variable.
    /// </summary>
    private readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
    /// <summary>
    /// The previous value is kept so that Dispose puts it back for later tests.
    /// </summary>
    private readonly string before = Environment.GetEnvironmentVariable("SURVIVAL_NTP_SERVER");

    public LocalNtp()
    {
        Environment.SetEnvironmentVariable("SURVIVAL_NTP_SERVER", "127.0.0.1:" + ((IPEndPoint)udp.Client.LocalEndPoint).Port);
        // A background thread does not keep the test process alive after the run.
        new Thread(Serve) { IsBackground = true }.Start();
    }

    private void Serve()
    {
        try
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                // The request's content is ignored; every datagram gets the same reply.
                udp.Receive(ref from);
                // NTP counts seconds from 1900-01-01 UTC.
                double seconds = (Now - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                var reply = new byte[48];
                reply[0] = 0x1C;
                // Bytes 40 to 47 hold the transmit timestamp the client reads. Its seconds must
                // fit 32 bits, so Now has to stay before 2036.
                Put(reply, 40, (uint)seconds);
                // The fraction is in units of 2^-32 s: half a second gives 2147483648.
                Put(reply, 44, (uint)((seconds % 1) * 4294967296.0));
                udp.Send(reply, reply.Length, from);
            }
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private static void Put(byte[] data, int at, uint value)
    {
        // Written high byte first, the network order NTP uses.
        data[at] = (byte)(value >> 24);
        data[at + 1] = (byte)(value >> 16);
        data[at + 2] = (byte)(value >> 8);
        data[at + 3] = (byte)value;
    }

    public void Dispose()
    {
        // The variable is put back before the socket closes, so no later start is sent to a closed
        // port.
        Environment.SetEnvironmentVariable("SURVIVAL_NTP_SERVER", before);
        udp.Close();
    }
}
