/*
 * While use is set, copies the inspector's rain flag, cloud type and weather type onto the sibling
 * TOD_Weather each frame, calling its update methods only for values that changed.
 */
using UnityEngine;

public class WeatherUpdateer : MonoBehaviour
{
  private TOD_Weather weather;

  public bool use;
  public bool isRainNow;
  public TOD_CloudType Clouds;
  public TOD_WeatherType Weather;

  private void Start()
  {
    weather = gameObject.GetComponent<TOD_Weather>();
  }

  private void Update()
  {
    if (!use)
      return;
    if (weather.isRainNow != isRainNow)
    {
      weather.isRainNow = isRainNow;
      weather.UpdateClouds();
      weather.UpdateWeather();
    }

    if (weather.Clouds != Clouds)
    {
      weather.Clouds = Clouds;
      weather.UpdateClouds();
    }

    if (weather.Weather != Weather)
    {
      weather.Weather = Weather;
      weather.UpdateWeather();
    }
  }
}
