/*
 * Checks how a game starts and moves between regions: booting to the menu, a new game's tutorial
 * start, walking through the gate from Island_1 to Island_2 and back, a gate whose spawn point is
 * missing, and quitting then starting again in the region where the game stood. WalkToTheGate is
 * the shared setup. It clears EngineLoop.Errors, so the later checks that no errors occurred cover
 * only the travel itself.
 */
using Host;
using Survival.Save;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{

    // A new game past the tutorial, walking back to the gate 20 m behind the spawn point.
    private void WalkToTheGate()
    {
        NewGame(false);
        Tap("TutorialController.SkipTutorial");
        // The drag is not released here, so the player keeps walking until a test sends
        // Joystick.OnPointerUp.
        Tap("Joystick.OnDrag", "0,-100");
        EngineLoop.Errors.Clear();
    }

    [Fact]
    public void BootsToTheMenu()
    {
        Boot();
        Assert.True(MyPlayer.instance.inMenu);
        Assert.Empty(EngineLoop.Errors);
    }

    // No bed yet: the bed position is the spawn point.
    [Fact]
    public void NewGameStartsTheTutorialOnTheBedPosition()
    {
        NewGame(false);
        Assert.False(MyPlayer.instance.inMenu);
        Assert.True(SceneController.instance.panelController.gameObject.activeSelf);
        Assert.True(TutorialController.instance.IsActive);
        Assert.Equal(1, Count("Primal_Axe"));
        Assert.True(Near(Vector3.zero, UserControlPerson.instance.position));
    }

    // One arrives 10 m behind the spawn point, on the spawn point of the region one comes from; Island_1 has its
    // details scene at the default quality level.
    [Fact]
    public void TravelsThroughAGateAndBack()
    {
        WalkToTheGate();
        Assert.True(SceneManager.GetSceneByName("Island_1_Details").IsValid());
        Assert.True(EngineLoop.RunUntil(() => SceneIsland.instance.Region == "Island_2", 20f));
        // On arrival, the player stands 10 m behind the spawn point and both of Island_1's scenes
        // are unloaded. The walk continues back through Island_2's gate, arriving at the same
        // offset with the details scene loaded again.
        Assert.True(Near(new Vector3(0f, 0f, -10f), UserControlPerson.instance.position));
        Assert.False(SceneManager.GetSceneByName("Island_1").IsValid());
        Assert.False(SceneManager.GetSceneByName("Island_1_Details").IsValid());
        Assert.True(EngineLoop.RunUntil(() => SceneIsland.instance.Region == "Island_1", 20f));
        Run(0.1f);
        Assert.True(Near(new Vector3(0f, 0f, -10f), UserControlPerson.instance.position));
        Assert.True(SceneManager.GetSceneByName("Island_1_Details").IsValid());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AGateWithoutItsSpawnPointLeadsToTheRegionSpawnPoint()
    {
        WalkToTheGate();
        // Island_2 is built with its first gate spawn point renamed, so no spawn point matches and
        // the player lands on the region's spawn point at zero.
        Scenes.Add("Island_2", () => Scenes.BuildRegion("Island_2").GateSpawnPoints[0].name = "Spawn_Point_Elsewhere");
        Assert.True(EngineLoop.RunUntil(() => SceneIsland.instance.Region == "Island_2", 20f));
        Assert.True(Near(Vector3.zero, UserControlPerson.instance.position));
    }

    [Fact]
    public void QuitsAndStartsAgainWhereTheGameWas()
    {
        WalkToTheGate();
        EngineLoop.RunUntil(() => SceneIsland.instance.Region == "Island_2", 20f);
        // Releasing the joystick stops the player, so the saved position can be compared. After
        // the restart, the region, the position and the single axe must all be as they were.
        Tap("Joystick.OnPointerUp", "0,0");
        Run(1f);
        Vector3 position = UserControlPerson.instance.position;
        Application.Quit();
        WaitForSave(() => Near(position, (Vector3)SavePlayerPosition.LoadFromPersistentData().playerPosition));
        Restart();
        Boot();
        Assert.Equal("Island_2", SceneIsland.instance.Region);
        Assert.True(Near(position, UserControlPerson.instance.position));
        Assert.Equal(1, Count("Primal_Axe"));
    }
}
