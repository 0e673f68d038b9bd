using System.IO;
using System.Linq;
using GooglePlayGames;
using Survival.Save;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    // A new game past the tutorial: the new game saves to slot 0.
    private void InGame()
    {
        Boot();
        Tap("PanelMenu.BtnNewGameClick");
        Run(6f);
        Tap("TutorialController.SkipTutorial");
    }

    private static SaveLoad Slot(int slot)
    {
        SaveLoad data;
        return SaveController.LoadFromDisk(slot, out data) ? data : null;
    }

    private static bool Near(Vector3 a, Vector3 b)
    {
        return Vector3.Distance(a, b) < 0.1f;
    }

    // The bed beside the spawn point, from a metre to its right.
    private Vector3 SetTheBed()
    {
        Tap("Joystick.OnDrag", "-100,0");
        Run(0.5f);
        Tap("Joystick.OnPointerUp", "0,0");
        Tap("PanelInteraction.BtnActionClick");
        Tap("PanelSavePosition.SaveClick");
        return UserControlPerson.instance.position;
    }

    // The interval of data/default_value, made a quarter of a minute.
    [Fact]
    public void SavesEverySaveInterval()
    {
        ParseObjects.instance.defaultValue.SAVE_INTERVAL = 0.25f;
        Boot();
        string temp = Path.Combine(DataPath, "data", "temp.xml");
        Assert.False(File.Exists(temp));
        Run(15f);
        WaitForSave(() => File.Exists(temp));
    }

    // AutoSave listens from the region's load: a game continued after a start again. The daily gift's gold saves
    // the game where the player has walked to.
    [Fact]
    public void SavesWhenTheBalanceChanges()
    {
        InGame();
        Application.Quit();
        WaitForSave(() => File.Exists(Path.Combine(DataPath, "data", "temp.xml")));
        Restart();
        Boot();
        Tap("PanelMenu.BtnContinueClick");
        Tap("Joystick.OnDrag", "0,-100");
        Run(1f);
        Tap("Joystick.OnPointerUp", "0,0");
        Vector3 position = UserControlPerson.instance.position;
        Tap("PanelInteraction.OnGiftClick");
        Tap("RewardPanel.ClaimReward");
        WaitForSave(() => Near((Vector3)Slot(0).position, position));
    }

    [Fact]
    public void ComesBackToTheBedAfterAStartAgain()
    {
        InGame();
        Vector3 bed = SetTheBed();
        WaitForSave(() => Near((Vector3)SaveTemp.LoadFromPersistentData().bedPosition, bed));
        Tap("Joystick.OnDrag", "0,-100");
        Run(3f);
        Application.Quit();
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
        InGame();
        WaitForSave(() => Slot(0) != null);
        Vector3 bed = SetTheBed();
        WaitForSave(() => Near((Vector3)Slot(0).bedPosition, bed));
        File.WriteAllBytes(SaveController.GetPathData(0), new byte[] { 1, 2, 3 });
        Assert.Null(Slot(0));
        SaveLoad old;
        Assert.True(SaveController.LoadFromDiskOld(0, out old));
        Assert.Equal(Vector3.zero, (Vector3)old.bedPosition);
    }

    [Fact]
    public void SavesToTheCloudOfASignedInPlayer()
    {
        Social.SignInForTests();
        SaveController.SetCloudFileName(0, "slot0");
        InGame();
        Assert.True(PlayGamesPlatform.SavedGames.ContainsKey("slot0"));
        SaveLoad cloud = null;
        SaveController.LoadFromCloud(0, data => cloud = data, url => { });
        Assert.Equal("Island_1", cloud.region);
    }

    [Fact]
    public void ARefusedSignInLeavesTheLocalSave()
    {
        SaveController.SetCloudFileName(0, "slot0");
        InGame();
        WaitForSave(() => Slot(0) != null);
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
        InGame();
        GameObject tree = GameObject.Find("Tree");
        Tap("Joystick.OnDrag", "100,0");
        EngineLoop.RunUntil(() => SceneController.instance.panelInteraction.imgAction.sprite.name == "spAxe", 30f);
        Tap("Joystick.OnPointerUp", "0,0");
        for (int i = 0; i < 5 && tree.activeSelf; i++)
        {
            Tap("PanelInteraction.BtnActionClick");
            Run(4f);
        }
        int id = tree.GetComponent<ResourceObject>().uniqueId;
        Application.Quit();
        WaitForSave(() => SaveDespawnedResources.LoadFromPersistentData().despawnResource.Any(r => r.id == id));
        Restart();
        Boot();
        Assert.False(Object.FindObjectOfType<SpawnResourceController>().transform.Find("Tree").gameObject.activeSelf);
    }
}
