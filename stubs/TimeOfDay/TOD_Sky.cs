// Stand-in for the Time of Day asset's sky (TOD_Sky, its Cycle and the day length of its TOD_Time component):
// the sky is a renderer and is not drawn here; it keeps the date and the time of day, advancing with game time.
using System;
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
    public static TOD_Sky Instance { get; private set; }

    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
    // TOD_Time's settings: real minutes per game day, and whether the time runs
    public float DayLengthInMinutes = 30f;
    public bool ProgressTime = true;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        if (!ProgressTime || DayLengthInMinutes <= 0f)
        {
            return;
        }
        Cycle.Hour += Time.deltaTime * 24f / (DayLengthInMinutes * 60f);
        while (Cycle.Hour >= 24f)
        {
            Cycle.Hour -= 24f;
            DateTime next = new DateTime(Cycle.Year, Cycle.Month, Cycle.Day).AddDays(1);
            Cycle.Year = next.Year;
            Cycle.Month = next.Month;
            Cycle.Day = next.Day;
        }
    }
}

[Serializable]
public class TOD_CycleParameters
{
    public float Hour = 12f;
    public int Day = 1;
    public int Month = 1;
    public int Year = 2000;

    public DateTime DateTime
    {
        get { return new DateTime(Year, Month, Day).AddHours(Hour); }
        set
        {
            Year = value.Year;
            Month = value.Month;
            Day = value.Day;
            Hour = (float)value.TimeOfDay.TotalHours;
        }
    }
}
