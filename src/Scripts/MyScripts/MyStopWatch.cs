/*
 * Times code sections with one shared Stopwatch: Start resets and starts it, and Stop halts it and
 * logs the elapsed time, for example "Load 125 mSec". Nested timings interfere, because any Start
 * call restarts the one shared clock.
 */
using System.Diagnostics;

public class MyStopWatch
{
    static private MyStopWatch _instance;
    Stopwatch stopWatch = new Stopwatch();

    public MyStopWatch()
    {
    }

    static public MyStopWatch instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyStopWatch();
            }
            return _instance;
        }
    }

    void StopwatchStart()
    {
        stopWatch.Reset();
        stopWatch.Start();
    }
    void StopwatchStop(string prefix)
    {
        stopWatch.Stop();
        MyDebug.Log(prefix + " " + stopWatch.ElapsedMilliseconds + " mSec");
    }

    static public void Start()
    {
        instance.StopwatchStart();
    }
    static public void Stop(string prefix)
    {
        instance.StopwatchStop(prefix);
    }
}
