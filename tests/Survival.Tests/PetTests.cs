/*
 * Plays the game's pet features end to end through taps on named panel handlers and timed runs. A
 * shared helper tames the Dodo as the tutorial does, and the tests then check following, guarding,
 * riding, death with its resurrection timer across restarts, the pet panel, the lake's refusal and
 * a pet let go when the player has none. The helpers hold no state of their own: each call reads
 * the live singletons (SceneIsland.instance, MyPlayer.instance), so they only work once a game is
 * loaded. The last test boots without starting a game and drives one animal and its sound
 * directly.
 */
using UnityEngine;
using Xunit;

public class PetTests : GameTest
{
    private const int Raptor = 1017;

    // A new game's tutorial tames the Dodo: the gift of eggs, the bag, the pet tab, tame, close the menu.
    private void TameTheDodo()
    {
        // The taps keep the tutorial's order, and the final run comes before any test reads Pet or
        // the pet's id.
        NewGame(false);
        Tap("PanelInteraction.OnGiftClick");
        Tap("RewardPanel.ClaimReward");
        Tap("PanelInteraction.OpenInventory");
        Tap("PanelOption.ChangeToggle", "2");
        Tap("PanelPetTame.TameClick");
        Tap("PanelOption.Hide");
        Tap("TutorialController.SkipTutorial");
        Run(3f);
    }

    /// <summary>
    /// It is read from the tame manager on every access, so it turns null once the pet leaves the
    /// scene, as the lake and release tests expect.
    /// </summary>
    private static GameObject Pet
    {
        get { return SceneIsland.instance.tameManager.Pet; }
    }

    private static Vector3 Player
    {
        get { return SceneIsland.instance.player.position; }
    }

    /// <summary>
    /// GameObject.Find matches by name among active objects and returns null when none matches, so
    /// this throws if no active raptor is in the scene.
    /// </summary>
    private static Transform TheRaptor()
    {
        return GameObject.Find("Raptor").transform;
    }

    private static bool RaptorKilled()
    {
        // Death is judged by the raptor's uniqueId in the player's despawned-animal records, not
        // by the scene object; RunUntil polls this as its stop condition.
        int id = TheRaptor().GetComponent<AnimalObject>().uniqueId;
        return MyPlayer.instance.animals.GetDespawed().Exists(d => d.id == id);
    }

    private void OpenPetPage(string pet)
    {
        Tap("PanelSliderMenu.OpenPet");
        Tap("PanelPet.SelectSlotByName", pet);
    }

    [Fact]
    public void ATamedDodoJoinsTheCollectionAndFollowsThePlayer()
    {
        TameTheDodo();
        Assert.True(MyPlayer.instance.petCollection.isTame("Dodo"));
        Assert.Equal(90, Count("DodoEgg"));
        // The tamed Dodo becomes the player's active pet, checked here by its id 1001.
        Assert.Equal(1001, MyPlayer.instance.pet.id);
        // After the walk, three more seconds let the pet catch up, and it must end within 2.5
        // units of the player.
        WalkTo(new Vector3(-20f, 0f, -10f), 1f);
        Run(3f);
        Assert.InRange(Vector3.Distance(Pet.transform.position, Player), 0f, 2.5f);
        Assert.Empty(EngineLoop.Errors);
    }

    // The guarding Kentrosaurus stays by the player until the raptor bites the player, then kills it.
    [Fact]
    public void AGuardingPetAttacksWhatAttacksThePlayer()
    {
        TameTheDodo();
        // Fifteen eggs is the "0/15" the pet panel shows for the Kentrosaurus, so the tame below
        // goes through.
        MyPlayer.instance.AddItem("KentrosaurusEgg", 15, "Test");
        OpenPetPage("Kentrosaurus");
        Tap("PanelPetTame.TameClick");
        Tap("PanelOption.Hide");
        Assert.Equal(PlayerPetType.GUARD, MyPlayer.instance.pet.type);
        // The player's HP is taken before the approach so that the raptor's first bite shows as a
        // drop.
        float hp = Stat(StatEnum.HP);
        WalkTo(TheRaptor().position, 10f);
        // Reaching the raptor is not enough to start the guard's fight.
        Assert.False(Pet.GetComponent<PetController>().inBattle);
        // Each RunUntil gives up after 20 s, and Assert.True then fails: first the player must be
        // bitten, then the raptor must die.
        Assert.True(EngineLoop.RunUntil(() => Stat(StatEnum.HP) < hp, 20f));
        Assert.True(EngineLoop.RunUntil(RaptorKilled, 20f));
        Assert.True(Stat(StatEnum.HP) > 0f);
    }

    [Fact]
    public void ThePlayerRidesThePetAndGetsOff()
    {
        TameTheDodo();
        Tap("PanelInteractionTame.BtnSaddleClick");
        Assert.True(MyPlayer.instance.pet.isRiding);
        // While riding, the player's transform is parented to the pet's ridePositions.
        Assert.Equal(Pet.GetComponent<AnimalComponentManager>().ridePositions, SceneIsland.instance.player.parent);
        WalkTo(new Vector3(30f, 0f, 0f), 2f);
        // The pet carries the player, so its x must land within 2 of the 30 walked to.
        Assert.InRange(Pet.transform.position.x, 28f, 32f);
        Tap("PanelInteractionTame.BtnUnSaddleClick");
        Assert.False(MyPlayer.instance.pet.isRiding);
        // Getting off detaches the player back to the scene root.
        Assert.Null(SceneIsland.instance.player.parent);
        Run(2f);
        Tap("PanelInteractionTame.BtnSaddleClick");
        Assert.True(MyPlayer.instance.pet.isRiding);
        Assert.Empty(EngineLoop.Errors);
    }

    // Ridden to the raptor the Dodo takes the bites and dies; it rises again six hours later, then comes when called.
    [Fact]
    public void ADeadPetIsCalledAgainWhenItsResurrectionTimerRunsOut()
    {
        // The clock's Now is moved forward by hand below, so the reloaded game sees hours pass.
        using (var clock = new LocalNtp())
        {
            TameTheDodo();
            Tap("PanelInteractionTame.BtnSaddleClick");
            WalkTo(TheRaptor().position, 10f);
            // The ridden Dodo dies of the bites, the player's pet id drops to 0 and the riding
            // ends with it.
            Assert.True(EngineLoop.RunUntil(() => MyPlayer.instance.pet.id == 0, 30f));
            Assert.False(MyPlayer.instance.pet.isRiding);
            Assert.True(MyPlayer.instance.petCollection.isDie("Dodo"));
            OpenPetPage("Dodo");
            Run(2f);
            // The timer reads six hours less the few seconds since the death, so only its prefix
            // is matched.
            Assert.Contains("PanelResTimer/TimerText: Text \"05:59:5", Screen());

            // hours takes 1, then 6 (1 + 5), and each is added to the clock in turn: the call
            // fails 1 h after the death and succeeds at 7 h in all, as the equality asserts.
            for (int hours = 1; hours <= 6; hours += 5)
            {
                // The clock is moved after the save and between Restart and Boot, so the loaded
                // game reads the later time.
                Application.Quit();
                WaitForSave(() => true);
                Restart();
                clock.Now = clock.Now.AddHours(hours);
                Boot();
                Tap("PanelMenu.BtnContinueClick");
                Run(1f);
                OpenPetPage("Dodo");
                Tap("PanelPetTame.CallClick");
                Assert.Equal(hours == 6, MyPlayer.instance.pet.id == 1001);
            }
            Assert.NotNull(Pet);
        }
    }

    [Fact]
    public void ThePetPanelListsThePetsAndShowsTheSelectedOne()
    {
        TameTheDodo();
        OpenPetPage("Kentrosaurus");
        string screen = Screen();
        // The tamed Dodo shows no egg count, and the untamed Kentrosaurus in Item_2 shows none of
        // its 15 eggs.
        Assert.Contains("Content/Item_0/textName: Text \"Dodo\"", screen);
        Assert.DoesNotContain("Content/Item_0/textEggs", screen);
        Assert.Contains("Content/Item_2/textEggs: Text \"0/15\"", screen);
        Assert.Contains("PanelPetTame/textName: Text \"Kentrosaurus\"", screen);
        Assert.Contains("PanelPetTame/textHp: Text \"300/300\"", screen);

        // For a tamed pet the page shows Recall instead of Tame and no egg count.
        Tap("PanelPet.SelectSlotByName", "Dodo");
        screen = Screen();
        Assert.Contains("PanelPetTame/textName: Text \"Dodo\"", screen);
        Assert.DoesNotContain("PanelPetTame/textEggs", screen);
        var page = SceneOption.instance.panelPet.panelPetTame;
        Assert.True(page.RecallButton.gameObject.activeSelf);
        Assert.False(page.TameButton.gameObject.activeSelf);
    }

    // The Dodo cannot swim: ridden into the lake it goes down, says so and leaves the player swimming.
    [Fact]
    public void APetThatCannotSwimIsRefusedInTheWater()
    {
        TameTheDodo();
        Tap("PanelInteractionTame.BtnSaddleClick");
        // The walk stops as soon as Pet turns null, when the Dodo goes down in the lake.
        WalkTo(GameObject.Find("Lake").transform.position, 1f, () => Pet == null);
        Assert.Equal(0, MyPlayer.instance.pet.id);
        Assert.False(MyPlayer.instance.pet.isRiding);
        Assert.Contains("Text \"DinoCannotSwimUnderwater\"", Screen());
        // Unlike the death by the raptor, the refusal leaves the Dodo tame and not dead.
        Assert.True(MyPlayer.instance.petCollection.isTame("Dodo"));
        Assert.False(MyPlayer.instance.petCollection.isDie("Dodo"));
    }

    // A tame event with no pet: the manager lets go of the pet it put back in the pool.
    [Fact]
    public void APetPutBackWhenThePlayerHasNoneIsLetGo()
    {
        TameTheDodo();
        // Clearing the id leaves the player with no pet before the tame event fires.
        MyPlayer.instance.pet.id = 0;
        WorldEvents.TameNewPet();
        Assert.Null(Pet);
        Assert.Null(SceneIsland.instance.tameManager.petController);
    }

    // An animal bitten twice in a row walks on after, walks to its target again once out of the water, and its
    // steps sound only while it moves, without a step sound none.
    [Fact]
    public void AnAnimalWalksOnAfterItsBitesAndOutOfTheWater()
    {
        Boot();
        var animal = new GameObject("Raptor").AddComponent<AnimalController>();
        animal.SetTemplate(ParseObjects.instance.npcs.GetTemplateByName("Raptor"));
        // A second attack half a second into the first, followed by two seconds of play, must
        // leave the animator back in WALK.
        animal.animator.SetWalk();
        animal.animator.SetAttack();
        Run(0.5f);
        animal.animator.SetAttack();
        Run(2f);
        Assert.Equal(AnimalAnimator.AnimState.WALK, animal.animator.animState);

        animal.TargetObject = new GameObject("Target").transform;
        animal.TargetObject.position = new Vector3(20f, 0f, 0f);
        // The target lies 20 units along x; after the water walk and a normal one, a second of
        // play must carry the animal past x = 3.
        animal.WalkToTargetInWater();
        animal.WalkToTarget(1f);
        Run(1f);
        Assert.True(animal.transform.position.x > 3f);

        var sound = new GameObject("Sound").AddComponent<NPCSound>();
        // The sound is set running, but the first argument to SetRunMove says it is not moving.
        sound.SetRun(true);
        GameObject step = new GameObject("Step");
        step.AddComponent<AudioSource>();
        sound.step = step.AddComponent<MySound>();
        // The step has a clip to play, so an AudioSource with no clip shows the step stayed
        // silent.
        sound.step.multipleSounds = new System.Collections.Generic.List<AudioClip> { new AudioClip { name = "Step" } };
        sound.SetRunMove(false, true);
        Run(1f);
        Assert.Null(step.GetComponent<AudioSource>().clip);
        Assert.Empty(EngineLoop.Errors);
    }
}
