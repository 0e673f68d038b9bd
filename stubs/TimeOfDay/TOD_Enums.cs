// Stand-in for the Time of Day asset's weather kinds, as TOD_Weather uses them.

public enum TOD_WeatherType
{
    Custom,
    Clear,
    Storm,
    Dust,
    Fog
}

public enum TOD_CloudType
{
    Custom,
    None,
    Few,
    Scattered,
    Broken,
    Overcast
}
