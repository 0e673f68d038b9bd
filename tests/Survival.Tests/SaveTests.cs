using System.IO;
using System.Linq;
using System.Reflection;
using AppodealAds.Unity.Api;
using GooglePlayGames;
using Survival.Save;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// This answers null whenever the slot cannot be loaded, including a damaged file.
    /// </summary>
    private static SaveLoad Slot(int slot)
    {
        SaveLoad data;
        return SaveController.LoadFromDisk(slot, out data) ? data : null;
    }

    // The bed beside the spawn point, from a metre to its right.
    private Vector3 SetTheBed()
    {
        Walk("-100,0", 0.5f);
        Tap("PanelInteraction.BtnActionClick");
        Tap("PanelSavePosition.SaveClick");
        return UserControlPerson.instance.position;
    }

    // The interval of data/default_value, made a quarter of a minute.
    [Fact]
    public void SavesEverySaveInterval()
    {
        // The interval is set before Boot, so the game starts with it. Fifteen seconds is the
        // quarter minute.
        ParseObjects.instance.defaultValue.SAVE_INTERVAL = 0.25f;
        Boot();
        string temp = Path.Combine(DataPath, "data", "temp.xml");
        Assert.False(File.Exists(temp));
        Run(15f);
        WaitForSave(() => File.Exists(temp));
    }

    // A minute gone by with nothing else saved (no interstitial's coins either): AutoSave's timer saves the game
    // where the player stands.
    [Fact]
    public void SavesOnTheTimerAfterAMinuteWithoutSaves()
    {
        NewGame(true);
        // No interstitial fills, so no ad coins can save the game first.
        Appodeal.SetNoFill(Appodeal.INTERSTITIAL, true);
        Walk("0,-100", 1f);
        Vector3 position = UserControlPerson.instance.position;
        // The test reaches the private field "lastSave" by name, so renaming it breaks the test.
        typeof(AutoSave).GetField("lastSave", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(Object.FindObjectOfType<AutoSave>(), MSystem.Utility.MyUtils.getTimeSec() - 60);
        Run(30f);
        WaitForSave(() => Near((Vector3)Slot(0).position, position));
    }

    // Saves in quick succession, each written on its own thread: the slot holds a whole save and no error shows.
    [Fact]
    public void SavesInQuickSuccessionReachTheSlotWithoutAnError()
    {
        NewGame(true);
        int errors = 0;
        Events.instance.AddListener<EventBigSystemMsg>(e => errors++);
        var data = new SaveLoad(MyPlayer.instance);
        // The same data is saved twenty times in a row.
        for (int i = 0; i < 20; i++) SaveController.Save(0, data);
        WaitForSave(() => Slot(0) != null);
        Run(0.1f);
        Assert.Equal(0, errors);
    }

    // AutoSave listens from the region's load, a new game's too, with no start again. The daily gift's gold (after
    // the tutorial's eggs) saves the game where the player has walked to.
    [Fact]
    public void SavesWhenTheBalanceChanges()
    {
        NewGame(true);
        Walk("0,-100", 1f);
        Vector3 position = UserControlPerson.instance.position;
        for (int gift = 0; gift < 2; gift++)
        {
            Tap("PanelInteraction.OnGiftClick");
            Tap("RewardPanel.ClaimReward");
        }
        WaitForSave(() => Near((Vector3)Slot(0).position, position));
    }

    [Fact]
    public void ComesBackToTheBedAfterAStartAgain()
    {
        NewGame(true);
        Vector3 bed = SetTheBed();
        // The bed is kept in SaveTemp, apart from the slot.
        WaitForSave(() => Near((Vector3)SaveTemp.LoadFromPersistentData().bedPosition, bed));
        Tap("Joystick.OnDrag", "0,-100");
        Run(3f);
        Application.Quit();
        // The player's saved position must be away from the bed, or the move to the bed proves
        // nothing.
        WaitForSave(() => !Near((Vector3)SavePlayerPosition.LoadFromPersistentData().playerPosition, bed));
        Restart();
        Boot();
        Tap("PanelMenu.BtnContinueClick");
        Tap("SaveManager.BtnMoveToBedClick");
        Assert.True(Near(bed, UserControlPerson.instance.position));
    }

    [Fact]
    public void ADamagedSlotLeavesItsOldCopy()
    {
        NewGame(true);
        WaitForSave(() => Slot(0) != null);
        Vector3 bed = SetTheBed();
        WaitForSave(() => Near((Vector3)Slot(0).bedPosition, bed));
        // Three bytes leave the slot unreadable.
        File.WriteAllBytes(SaveController.GetPathData(0), new byte[] { 1, 2, 3 });
        Assert.Null(Slot(0));
        SaveLoad old;
        Assert.True(SaveController.LoadFromDiskOld(0, out old));
        // The old copy predates the bed, so its bed position is zero.
        Assert.Equal(Vector3.zero, (Vector3)old.bedPosition);
    }

    [Fact]
    public void SavesToTheCloudOfASignedInPlayer()
    {
        // The sign-in comes before NewGame so that the first save goes to the cloud.
        Social.SignInForTests();
        SaveController.SetCloudFileName(0, "slot0");
        NewGame(true);
        Assert.True(PlayGamesPlatform.SavedGames.ContainsKey("slot0"));
        SaveLoad cloud = null;
        // The callback is read on the next line, so it must run before LoadFromCloud returns.
        SaveController.LoadFromCloud(0, data => cloud = data, url => { });
        Assert.Equal("Island_1", cloud.region);
    }

    [Fact]
    public void ARefusedSignInLeavesTheLocalSave()
    {
        SaveController.SetCloudFileName(0, "slot0");
        NewGame(true);
        WaitForSave(() => Slot(0) != null);
        // cloud starts non-null so that the refusal's null is seen.
        SaveLoad cloud = new SaveLoad();
        SaveController.LoadFromCloud(0, data => cloud = data, url => { });
        Assert.Null(cloud);
        Assert.Empty(PlayGamesPlatform.SavedGames);
        Assert.Equal("Island_1", Slot(0).region);
    }

    // The tree east of the spawn point, cut down, is still down at the next start.
    [Fact]
    public void ACutTreeStaysDownAfterAStartAgain()
    {
        NewGame(true);
        GameObject tree = CutTheTree();
        int id = tree.GetComponent<ResourceObject>().uniqueId;
        Application.Quit();
        WaitForSave(() => SaveDespawnedResources.LoadFromPersistentData().despawnResource.Any(r => r.id == id));
        Restart();
        Boot();
        Assert.False(Object.FindObjectOfType<SpawnResourceController>().transform.Find("Tree").gameObject.activeSelf);
    }
}
