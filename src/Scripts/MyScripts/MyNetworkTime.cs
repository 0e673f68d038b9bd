/*
 * Combines a single network time reading with Unity's unscaled clock to give the current UTC time.
 * The first access to Instance runs the network query, which may block while NISTDate tries its
 * servers. If the query fails, the 1900 epoch in NISTDate.UTC_TIME is returned instead.
 */
using System;
using UnityEngine;

public class MyNetworkTime
{
    static private MyNetworkTime _instance;
    public DateTime networkTime  = new DateTime();
    public bool isNetworkTime;
    private float _startTime;

    public MyNetworkTime(){
        networkTime = NISTDate.GetNetworkTime();
        isNetworkTime = NISTDate.IsNetworkTime(networkTime);
        _startTime = Time.unscaledTime;
    }

	static public MyNetworkTime Instance{
		get{ 
			if (_instance == null) {
				_instance = new MyNetworkTime ();
			}
            return _instance; 
		}
	}
    public DateTime GetTimeUTC(){
        if(!isNetworkTime){
            return NISTDate.UTC_TIME;
        }
        // Adds the real time elapsed since the fetch: a fetch at 12:00:00 read 90 seconds later
        // gives 12:01:30.
        return networkTime.AddSeconds(Time.unscaledTime - _startTime);
    }
    public long GetTimeUTCSecond()
    {
        // Seconds since the 1900 epoch. The fallback value gives 0.
        TimeSpan t = (GetTimeUTC() - NISTDate.UTC_TIME);
        return (long)t.TotalSeconds;
    }
}
