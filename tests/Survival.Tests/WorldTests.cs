/*
 * Checks world systems in a running game: weather driving rain particles, rain sound and fog; an
 * altar skill that survives a quit and reload; egg collecting; healing near a tree; an object
 * pool; and an object switched on and off by time. Each test starts with NewGame or Boot and moves
 * time on with Run. It then reads the results from scene singletons, components and the Screen
 * text.
 */
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{

    [Fact]
    public void RainStartsAndStopsWithTheWeatherAndTheFogFollows()
    {
        NewGame(false);
        var admin = Object.FindObjectOfType<WeatherUpdateer>();
        var weather = admin.GetComponent<TOD_Weather>();
        var rain = Object.FindObjectOfType<RainController>();
        var particles = rain.transform.GetChild(0).GetComponent<ParticleSystem>();
        float clearFog = RenderSettings.fogEndDistance;
        // The admin is given the TOD_Weather's current clouds and weather, so only the rain flag
        // changes from the present state.
        admin.Clouds = weather.Clouds;
        admin.Weather = weather.Weather;
        admin.isRainNow = true;
        admin.use = true;
        Run(10f);
        Assert.True(particles.emission.rate > 1000f);
        Assert.True(rain.sndRain.isPlaying);
        // Fog must fall under 60% of its clear distance; a clear 300 m would have to drop below
        // 180 m.
        Assert.True(RenderSettings.fogEndDistance < clearFog * 0.6f);

        // under a roof a few metres up no rain falls
        var roof = new GameObject("Roof").AddComponent<BoxCollider>();
        roof.size = new Vector3(6f, 0.2f, 6f);
        // A 6 by 6 m collider 3 m above the player is enough to stop the emission within two
        // seconds.
        roof.transform.position = SceneIsland.instance.player.position + Vector3.up * 3f;
        Run(2f);
        Assert.Equal(0f, particles.emission.rate);
        Object.Destroy(roof.gameObject);
        // After the roof is removed, the rain gets two seconds to resume before the stop phase
        // begins.
        Run(2f);

        admin.isRainNow = false;
        Run(30f);
        Assert.Equal(0f, particles.emission.rate);
        Assert.False(rain.sndRain.isPlaying);
        // Thirty seconds after the rain flag drops, fog must be back within 1% of the clear
        // distance.
        Assert.True(RenderSettings.fogEndDistance > clearFog * 0.99f);
    }

    [Fact]
    public void AltarUnlocksItsSkillKeptOverARestartAndStaysInactive()
    {
        NewGame(false);
        // No Run follows, so the skill, the unlock message and the charge particles must appear at
        // once.
        Tap("AltarController.ActivateButton");
        Assert.True(MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Heal));
        Assert.Contains("NewSkillUnlock", Screen());
        Assert.True(SceneIsland.instance.player.Find("Charge_Heal").GetComponent<ParticleSystem>().isPlaying);
        // The quit time is taken first, so only a write of temp.xml after it counts as the save;
        // an older file is ignored.
        System.DateTime quit = System.DateTime.UtcNow;
        Application.Quit();
        WaitForSave(() => System.IO.File.GetLastWriteTimeUtc(System.IO.Path.Combine(DataPath, "data", "temp.xml")) > quit);
        Restart();
        Boot();
        Tap("PanelMenu.BtnContinueClick");
        Run(1f);
        Assert.True(MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Heal));
        var altar = GameObject.Find("Altar").GetComponent<AltarController>();
        // On reload the used altar keeps both its component and its sphere collider disabled, so
        // it cannot be triggered again.
        Assert.False(altar.enabled);
        Assert.False(altar.GetComponent<SphereCollider>().enabled);
    }

    [Fact]
    public void TheEggsAreCollectedUpToTwenty()
    {
        NewGame(false);
        var eggs = GameObject.Find("NasatoceratopsEggs").transform;
        for (int i = 0; i < Host.Scenes.EggCount; i++)
        {
            // The player is placed one unit on the negative z side of each egg, then waits for the
            // action to register before the count is checked.
            UserControlPerson.instance.SetPosition(eggs.GetChild(i).position + Vector3.back, Quaternion.identity);
            Run(0.5f);
            Tap("PanelInteraction.BtnActionClick");
            Run(1.5f);
            Assert.Equal(i + 1, CollectingController.instance.NasatoceratopsEgg.currentCount);
        }
        Assert.True(CollectingController.instance.NasatoceratopsEgg.IsComplete());
        Assert.Contains("CollectionCurrentText: Text \"20\"", Screen());
    }

    [Fact]
    public void TheChristmasTreeHeals()
    {
        NewGame(false);
        MyPlayer.instance.AddHP("test", -50f);
        float hurt = Stat(StatEnum.HP);
        // HP was lowered by 50, and standing 2 m in front of the tree for five seconds must give
        // back at least 10.
        UserControlPerson.instance.SetPosition(Host.Scenes.TreePosition + Vector3.back * 2f, Quaternion.identity);
        Run(5f);
        Assert.True(Stat(StatEnum.HP) >= hurt + 10f);
        Assert.True(SceneIsland.instance.player.Find("Skill_Heal").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void PooledObjectsAreReturnedAndTakenAgain()
    {
        Boot();
        GameObject torch = PullObjects.Get("Torch");
        torch.SetActive(true);
        Run(1f);
        Assert.True(torch.transform.Find("Fire").gameObject.activeSelf);
        PullObjects.Return(torch);
        Assert.False(torch.activeSelf);
        // A returned object is handed out again by the next Get for the same name.
        Assert.Same(torch, PullObjects.Get("Torch"));
        PullObjects.Return(torch, true);
        Run(0.1f);
        // After Return with true, the next Get yields a different object.
        Assert.NotSame(torch, PullObjects.Get("Torch"));
    }

    [Fact]
    public void TheTimedObjectShowsOnlyInItsTime()
    {
        Boot();
        GameObject target = Object.FindObjectOfType<SatActiveObjectFromTime>().target;
        // Waits up to six seconds for the object to appear, then times from that moment. It is
        // still on at 0.9 s and off at 1.1 s. It stays off at 5.8 s and is on again by 6.0 s.
        Assert.True(EngineLoop.RunUntil(() => target.activeSelf, 6f));
        Run(0.9f);
        Assert.True(target.activeSelf);
        Run(0.2f);
        Assert.False(target.activeSelf);
        Run(4.7f);
        Assert.False(target.activeSelf);
        Run(0.2f);
        Assert.True(target.activeSelf);
    }
}
