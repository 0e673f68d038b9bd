/*
 * Most tests start a new game without skipping the tutorial; the music test skips it itself. Each
 * then taps through the slider menu and reads panel states, audio sources and the Screen() dump.
 * The settings test calls Restart between two games so it can read back what the first one kept in
 * the same save folder.
 */
using Survival.Interface.Game;
using Survival.Interface.Game.Offer;
using UnityEngine;
using Xunit;

// The options menu and its tabs, the settings kept, the music, the news and the HUD messages.
public class OptionsTests : GameTest
{
    [Fact]
    public void TheMenuOpensAndEachTabShowsItsGroup()
    {
        NewGame(false);
        Tap("PanelSliderMenu.OpenInventory");
        PanelOption menu = SceneOption.instance.panelOption;
        Assert.True(menu.gameObject.activeInHierarchy);
        // The tabs from Player to Settings are walked by int value, and the same value indexes
        // panelGroup and GroupBack. For each chosen tab, exactly its own group and back are
        // active.
        for (int tab = (int)OptionTabs.Player; tab <= (int)OptionTabs.Settings; tab++)
        {
            Tap("PanelOption.ChangeToggle", tab.ToString());
            for (int i = (int)OptionTabs.Player; i <= (int)OptionTabs.Settings; i++)
            {
                Assert.Equal(i == tab, menu.panelGroup[i].activeInHierarchy);
                Assert.Equal(i == tab, menu.GroupBack[i].activeSelf);
            }
        }

        Tap("PanelOption.Close");
        Assert.False(menu.gameObject.activeInHierarchy);
        Assert.False(MApplication.pause);
    }

    [Fact]
    public void TheVolumesAreKeptAfterARestart()
    {
        NewGame(false);
        Tap("PanelSliderMenu.OpenSettings");
        Tap("PanelSettings.SetMusicVolume", "0.3");
        Tap("PanelSettings.SetSoundVolume", "0.6");

        // Restart keeps DataPath, so the second game's sliders and volumes can only come from what
        // the first game kept.
        Restart();
        NewGame(false);
        Tap("PanelSliderMenu.OpenSettings");
        string screen = Screen();
        Assert.Contains("PanelSettings/sliderMusic: Slider 0.3", screen);
        Assert.Contains("PanelSettings/sliderSound: Slider 0.6", screen);
        Assert.Equal(0.3f, MusicController.instance.backMusic[0].clips[0].audio.volume, 3);
        Assert.Equal(0.6f, MenuSound.instance.sndBagOpen.audio.volume, 3);
    }

    [Fact]
    public void BattleMusicPlaysOnAnAttackAndTheCalmMusicReturnsAfterFiveSeconds()
    {
        NewGame(false);
        Tap("TutorialController.SkipTutorial");
        Run(1f);
        PanelInteraction hud = SceneController.instance.panelInteraction;
        WalkUntil("100,100", () => hud.imgAttack.sprite.name == "spSwordAttack");
        MyMusic calm = MusicController.instance.backMusic[0].clips[0];
        MyMusic battle = MusicController.instance.backMusic[1].clips[0];

        Tap("PanelInteraction.BtnAttackClick");
        Assert.True(EngineLoop.RunUntil(() => battle.audio.isPlaying, 3f), "no battle music");
        // The time is taken when the battle music is first seen playing, so the 4.9–5.1 s window
        // is measured from that moment rather than from the tap.
        float attacked = Time.time;
        Assert.False(calm.audio.isPlaying);
        Assert.True(EngineLoop.RunUntil(() => calm.audio.isPlaying, 6f), "the calm music did not return");
        Assert.InRange(Time.time - attacked, 4.9f, 5.1f);
        Assert.True(EngineLoop.RunUntil(() => !battle.audio.isPlaying, 1.5f), "the battle music did not stop");

        // a fight again while the battle music fades out: it plays on
        MusicController.instance.SetMusicTypeBATTLE();
        // 5.2 s is past the 5 s after the previous call, so the calm music is back. The next call
        // must then bring the battle music back within 1.5 s.
        Run(5.2f);
        Assert.True(calm.audio.isPlaying);
        MusicController.instance.SetMusicTypeBATTLE();
        Run(1.5f);
        Assert.True(battle.audio.isPlaying);
    }

    [Fact]
    public void TheNewsListShowsTheNewsAndMarksTheOneRead()
    {
        NewGame(false);
        Tap("PanelSliderMenu.OpenSettings");
        Tap("PanelOption.ChangeToggle", ((int)OptionTabs.News).ToString());
        Run(0.5f);

        string screen = Screen();
        Assert.Contains("NewsName: Text \"New island\"", screen);
        Assert.Contains("NewsName: Text \"Parachute chests\"", screen);
        Assert.Contains("NewsName: Text \"Daily rewards\"", screen);
        Assert.Contains("CanvasNews/PanelNews/InfoName: Text \"New island\"", screen);
        // Only the first item, New island, is marked read, and it is the one the info panel shows.
        // The other two stay new and carry the two New images counted below.
        Assert.Equal(new[] { false, true, true }, ParseObjects.instance.News.Items.ConvertAll(n => n.IsNew).ToArray());
        Assert.Equal(2, Count(screen, "PanelNewsTemplate(Clone)/New: Image New"));

        Tap("PanelNews.Hide");
        Assert.True(SceneNews.instance.NewsPanel.NotLoockedIndicators[0].activeSelf);
        Assert.True(SceneController.instance.gameObject.activeSelf);
    }

    [Fact]
    public void TheOffersTabStaysClosedWithoutNetworkTime()
    {
        NewGame(false);
        Tap("PanelSliderMenu.OpenInventory");
        Tap("PanelOption.ChangeToggle", ((int)OptionTabs.Offers).ToString());
        Run(0.5f);

        // This test starts no LocalNtp. With isNetworkTime false, the Offers tab does not open and
        // the Bag group stays shown.
        Assert.False(MyNetworkTime.Instance.isNetworkTime);
        Assert.True(SceneController.instance.gameObject.activeSelf);
        Assert.False(SceneOffer.Instance.PanelOffer.gameObject.activeInHierarchy);
        Assert.True(SceneOption.instance.panelOption.panelGroup[(int)OptionTabs.Bag].activeInHierarchy);
    }

    [Fact]
    public void ASystemMessageShowsAndHidesAfterThreeSeconds()
    {
        NewGame(false);
        Tap("PanelSliderMenu.OpenShop");
        Tap("PanelShop.SetSelectType", "SPECIAL");
        Run(1f);
        Tap("PanelShopSlotTemplate.ClickItem");
        Run(0.1f);
        Assert.Contains("PanelSystemMsg/textMsg: Text \"PurchaseFailed\"", Screen());

        // The message is still shown at 0.1 + 2.8 = 2.9 s after the tap and gone 0.2 s later, at
        // 3.1 s.
        Run(2.8f);
        Assert.Contains("PanelSystemMsg/textMsg", Screen());
        Run(0.2f);
        Assert.DoesNotContain("PanelSystemMsg", Screen());
    }

    private static int Count(string text, string part)
    {
        // Each removed occurrence shortens the text by the part's length, so this counts
        // non-overlapping matches. For example, "abab" without "ab" loses 4 characters, and 4 / 2
        // = 2.
        return (text.Length - text.Replace(part, "").Length) / part.Length;
    }
}
