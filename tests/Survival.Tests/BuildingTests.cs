using System.Linq;
using Survival.Building;
using UnityEngine;
using Xunit;

public class BuildingTests : GameTest
{
    // A new game past the tutorial with pieces in the bag, in build mode, the camera looking down ahead.
    private void BuildMode(string piece, int count)
    {
        NewGame(true);
        MyPlayer.instance.AddItem(piece, count, "Test");
        Tap("JoystickController.BuildClick");
        Tap("ThirdPersonCameraController.Rotate", "0", "-150");
        Run(0.5f);
    }

    /// <summary>
    /// Each tap is followed by a run, so the preview exists before it is accepted and the placement
    /// is done before the next step.
    /// </summary>
    private void Place(string piece)
    {
        Tap("PanelBuilding.BtnBuildingClick", piece);
        Run(0.5f);
        Tap("BuildScript.AcceptMoveObject");
        Run(0.5f);
    }

    /// <summary>
    /// Matches by object name, so a preview counts as well as a built piece.
    /// </summary>
    private static BuildBlock[] Standing(string piece)
    {
        return Object.FindObjectsOfType<BuildBlock>().Where(b => b.name == piece).ToArray();
    }

    // Aimed just left of the origin, as from the host's spawn point, the piece takes the cell round the aim.
    [Fact]
    public void APieceMovedAndTurnedIsBuiltAtItsCell()
    {
        BuildMode("Foundation", 2);
        SceneIsland.instance.player.position = new Vector3(-0.07f, SceneIsland.instance.player.position.y, 0.26f);
        Tap("PanelBuilding.BtnBuildingClick", "Foundation");
        Run(0.5f);
        // Before any move, the preview stands at the cell round the aim, which is the origin.
        Assert.Equal(Vector3.zero, Standing("Foundation").Single().transform.position);
        // Walking forward moves the preview one cell on: from z 0 to z 3.
        Walk("0,100", 0.5f);
        Run(0.5f);
        BuildBlock preview = Standing("Foundation").Single();
        Assert.Equal(new Vector3(0f, 0f, 3f), preview.transform.position);
        Assert.True(preview.canBuild);
        // One turn is a quarter turn. The heading is checked in 89..90 rather than equal to 90 to
        // allow for rounding.
        Tap("BuildScript.RotateMoveObject");
        Tap("BuildScript.AcceptMoveObject");
        Run(0.5f);

        // Two were given and one was built, so one is left.
        Assert.Equal(1, Count("Foundation"));
        BuildingTemplate built = MyPlayer.instance.buildings.buildings.Values.Single();
        Assert.Equal(new Vector3(0f, 0f, 3f), (Vector3)built.pos);
        Assert.InRange(built.heading, 89, 90);
        BuildBlock standing = Standing("Foundation").Single();
        Assert.Equal(new Vector3(0f, 0f, 3f), standing.transform.position);
        // The upper bound is 90.01 so that a read-back just over 90 passes.
        Assert.InRange(standing.transform.eulerAngles.y, 89f, 90.01f);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ACancelledPreviewLeavesNothing()
    {
        BuildMode("Foundation", 1);
        Tap("PanelBuilding.BtnBuildingClick", "Foundation");
        Run(0.5f);
        Tap("BuildScript.CencleMoveObject");
        Run(0.5f);
        Assert.Empty(Standing("Foundation"));
        Assert.Empty(MyPlayer.instance.buildings.buildings);
        // Cancelling leaves the piece in the bag, so the count stays at the 1 given.
        Assert.Equal(1, Count("Foundation"));
    }

    // The delete button, then the piece tapped twice on the screen: selected, then taken down.
    [Fact]
    public void ADeletedBuildingGivesItsItemBack()
    {
        BuildMode("Foundation", 1);
        Place("Foundation");
        Assert.Equal(0, Count("Foundation"));
        Tap("BuildScript.SetBuildType", "delete");
        // x 640 is half of the stub screen's 1280 width, so the tap lands in the middle of the
        // screen.
        Tap("PanelInteraction.OnPointerDown", "640,100");
        Assert.Single(Standing("Foundation"));
        // The second tap on the selected piece takes it down, and its item comes back.
        Tap("PanelInteraction.OnPointerDown", "640,100");
        Run(0.5f);
        Assert.Empty(Standing("Foundation"));
        Assert.Empty(MyPlayer.instance.buildings.buildings);
        Assert.Equal(1, Count("Foundation"));
    }

    [Fact]
    public void BuildingsStandAgainAfterSaveAndLoad()
    {
        BuildMode("Foundation", 1);
        Place("Foundation");
        // The test waits for the save that follows the quit, and only then restarts.
        Application.Quit();
        WaitForSave(() => true);
        Restart();
        Boot();
        // The piece placed straight ahead in build mode stands again at the origin once loaded.
        Assert.Equal(Vector3.zero, Standing("Foundation").Single().transform.position);
        Assert.Single(MyPlayer.instance.buildings.buildings);
    }

    // A foundation under the player, a wall with a doorway on its far edge, the door in it: the player stands
    // at the door, walks away from it and comes back.
    [Fact]
    public void ADoorOpensWhenThePlayerComesNearAndClosesAfter()
    {
        BuildMode("Foundation", 1);
        MyPlayer.instance.AddItem("WallDoor", 1, "Test");
        MyPlayer.instance.AddItem("Door", 1, "Test");
        Place("Foundation");
        Tap("ThirdPersonCameraController.Rotate", "0", "-100");
        Place("WallDoor");
        Tap("ThirdPersonCameraController.Rotate", "0", "250");
        Place("Door");
        Tap("JoystickController.BuildClick");
        OpenDoorScript door = Standing("Door").Single().GetComponent<OpenDoorScript>();
        Animator animator = door.GetComponent<Animator>();
        Assert.True(door.DoorOpen);

        // Walking back for 1.5 s takes the player away from the door. The close animation plays
        // first, and the door reads closed a second later.
        Walk("0,-100", 1.5f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("CloseDoorIn"));
        Run(1f);
        Assert.False(door.DoorOpen);

        // Walking forward for a second brings the player back to the door.
        Walk("0,100", 1f);
        Assert.True(door.DoorOpen);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("OpenDoorIn"));
        Assert.Empty(EngineLoop.Errors);
    }

    // A wall stands only on a foundation: over bare ground its preview stays red and accepting it builds nothing.
    [Fact]
    public void AWallWithoutAFoundationIsRefused()
    {
        BuildMode("Wall", 1);
        Tap("PanelBuilding.BtnBuildingClick", "Wall");
        Run(0.5f);
        Assert.False(Standing("Wall").Single().canBuild);
        Tap("BuildScript.AcceptMoveObject");
        Run(0.5f);
        Assert.Empty(Standing("Wall"));
        Assert.Empty(MyPlayer.instance.buildings.buildings);
        // A refused wall uses nothing, so the one given is still there.
        Assert.Equal(1, Count("Wall"));
    }

    // A piece built with a despawn time and taken down: the next piece takes its freed id and must stay.
    [Fact]
    public void ATakenDownPiecesDespawnTimeLeavesTheNextPieceStanding()
    {
        NewGame(true);
        MyPlayer.instance.AddItem("Foundation", 2, "Test");
        ItemTemplate foundation = ParseObjects.instance.items.GetTemplate("Foundation");
        // The despawn time is set on the shared template and reset to 0 before the second spawn,
        // so only the first piece carries it.
        foundation.properties.despawn_time = 60;
        MyPlayer.instance.BuildingSpawn(foundation.itemId, 0, Vector3.zero, 0);
        MyPlayer.instance.BuildingDespawn(MyPlayer.instance.buildings.buildings.Keys.Single());
        foundation.properties.despawn_time = 0;
        MyPlayer.instance.BuildingSpawn(foundation.itemId, 0, Vector3.zero, 0);
        // Checking at 120 s past now is beyond the first piece's 60 s. Any despawn entry left
        // under the reused id would take the second piece down.
        MyPlayer.instance.buildings.CheckDespawn(MyPlayer.instance.statistic.time + 120);
        Assert.Single(MyPlayer.instance.buildings.buildings);
    }

    // An interior piece for a wall is of its own type, and a piece pointed at from mostly above goes on top.
    [Fact]
    public void PiecesTakeTheirTypeAndSide()
    {
        BuildMode("Foundation", 1);
        // The prefab is registered under the resource path so that SetBuildType can load it.
        Resources.Register("prefab/Buildings/WallInterior", EngineLoop.NewPrefab("WallInterior").AddComponent<BuildBlockType6>().gameObject);
        Tap("BuildScript.SetBuildType", "WallInterior");
        Run(0.5f);
        // The type is 6 because the prefab carries BuildBlockType6.
        Assert.Equal(6, Standing("WallInterior").Single().buildType);
        // The y part, 0.9, is the largest of 0.1, 0.9 and 0.3, so the piece goes on the top side.
        Assert.Equal(Vector3.up, Standing("WallInterior").Single().FindMaxValue(new Vector3(0.1f, 0.9f, 0.3f)));
    }
}
