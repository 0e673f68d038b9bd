using UnityEngine;

// Погода Time of Day с правками игры: сама меняется через случайное время (дождь, облака, туман/пыль),
// дождь и дальность тумана идут в RainController. Небо - рендер (stubs/TimeOfDay), здесь только значения.
public class TOD_Weather : MonoBehaviour
{
    public float FadeTime = 10f;
    public TOD_CloudType Clouds = TOD_CloudType.Few;
    public TOD_WeatherType Weather = TOD_WeatherType.Clear;

    // дождь вокруг игрока, если он есть в регионе
    [HideInInspector]
    public RainController rainController;
    // секунд до следующей смены погоды
    public float timer;
    public bool isRainNow;
    // погода меняется сама (выключено - держится заданная)
    public bool changeWeather = true;
    // сколько раз погода сменилась
    public int countWeather;

    public float minWeatherTime = 300f;
    public float maxWeatherTime = 900f;
    [Range(0f, 1f)]
    public float rainChance = 0.3f;
    public float rainIntensity = 1500f;
    public float rainFogRange = 0.5f;

    // что рисовало бы небо
    [HideInInspector]
    public float CloudCoverage;
    [HideInInspector]
    public float CloudBrightness = 1f;

    private void Start()
    {
        if (rainController == null)
        {
            rainController = FindObjectOfType<RainController>();
        }
        if (timer <= 0f)
        {
            timer = Random.Range(minWeatherTime, maxWeatherTime);
        }
        UpdateClouds();
        UpdateWeather();
    }

    private void Update()
    {
        if (!changeWeather)
        {
            return;
        }
        timer -= Time.deltaTime;
        if (timer <= 0f)
        {
            NextWeather();
        }
    }

    // новая игра: ясно, без дождя
    public void Init()
    {
        Clouds = TOD_CloudType.Few;
        Weather = TOD_WeatherType.Clear;
        isRainNow = false;
        countWeather = 0;
        changeWeather = true;
        timer = Random.Range(minWeatherTime, maxWeatherTime);
        UpdateClouds();
        UpdateWeather();
    }

    private void NextWeather()
    {
        countWeather++;
        isRainNow = Random.value < rainChance;
        Clouds = isRainNow ? TOD_CloudType.Overcast : (TOD_CloudType)Random.Range((int)TOD_CloudType.None, (int)TOD_CloudType.Broken + 1);
        float kind = Random.value;
        Weather = kind < 0.75f ? TOD_WeatherType.Clear : kind < 0.9f ? TOD_WeatherType.Fog : TOD_WeatherType.Dust;
        timer = Random.Range(minWeatherTime, maxWeatherTime);
        UpdateClouds();
        UpdateWeather();
    }

    // облачность неба: в дождь - сплошные тучи
    public void UpdateClouds()
    {
        TOD_CloudType clouds = isRainNow ? TOD_CloudType.Overcast : Clouds;
        switch (clouds)
        {
            case TOD_CloudType.None:
                CloudCoverage = 0f;
                break;
            case TOD_CloudType.Few:
                CloudCoverage = 0.1f;
                break;
            case TOD_CloudType.Scattered:
                CloudCoverage = 0.3f;
                break;
            case TOD_CloudType.Broken:
                CloudCoverage = 0.6f;
                break;
            case TOD_CloudType.Overcast:
                CloudCoverage = 1f;
                break;
        }
        CloudBrightness = isRainNow ? 0.5f : 1f;
    }

    // дождь и туман: RainController плавно подходит к этим значениям
    public void UpdateWeather()
    {
        if (rainController == null)
        {
            return;
        }
        rainController.Intensity = isRainNow ? rainIntensity : 0f;
        rainController.FogRange = isRainNow ? rainFogRange : 1f;
    }
}
