/*
 * Plays a match in scene 1, started from the menu by NewMatch, and checks what the game computed
 * from typed input. The areas covered are the counters and music, camera pan, zoom and bounds, and
 * selection by click, box and shift. They also include right-click orders, harvesting, farm
 * income, blueprint placement and cost, construction, training and power unlocks. Each test reads
 * UI text, active flags, or private fields through Field. Selected looks up SelectionManager's
 * private list on every use, so it reflects the selection at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : GameTest
{
    private static List<GameObject> Selected => Field<List<GameObject>>(Manager<SelectionManager>(), "SelectedUnits");

    /// <summary>
    /// A unit or building counts as visibly selected when its child named Circle is active.
    /// </summary>
    private static bool Circle(string name) => Find(name + "/Circle").activeSelf;

    /// <summary>
    /// Returns the active flags in the order the names are given, so one assertion compares several
    /// objects at once.
    /// </summary>
    private static bool[] Shown(params string[] names) => names.Select(n => Find(n).activeSelf).ToArray();

    [Fact]
    public void StartingAMatchShowsTheStartingResourcesAndPlaysRegularMusic()
    {
        Run(NewMatch);

        Assert.Equal(1, Engine.ActiveSceneIndex);
        // Counter order is wood, food, stone, power.
        Assert.Equal(new[] { "1000", "0", "1000", "200" }, new[] { Text("Txt_Wood"), Text("Txt_Food"), Text("Txt_Stone"), Text("Txt_Power") });
        AudioSource music = Get<AudioSource>("MusicManager");
        Assert.True(music.isPlaying);
        Assert.StartsWith("Music_", music.clip.name);
        Assert.DoesNotContain("Battle", music.clip.name);
        Assert.False(Find("BuildingScreen").activeSelf);
        Assert.False(Find("TrainingPanel").activeSelf);
    }

    [Fact]
    public void AxesPanScrollZoomsAndMiddleDragPansTheCamera()
    {
        // The rig position and size are the combined result of one second of horizontal pan, two
        // scroll steps and a 60-pixel middle-button drag. The precision argument 1 compares to one
        // decimal place.
        Run(NewMatch + "mouse 960 540\naxis Horizontal 1\nwait 1\naxis Horizontal 0\nscroll 2\npress middle\nframes 1\nmouse 960 600\nframes 1\nrelease middle\nframes 1");

        Vector3 rig = Find("CameraRig").transform.position;
        Assert.Equal(10f, rig.x, 1);
        Assert.Equal(-10f, rig.z, 1);
        Assert.Equal(15f, Get<Camera>("Main Camera").orthographicSize, 3);
    }

    [Fact]
    public void CameraStaysInsideTheMapZoomsNoCloserThanOneAndFreezesWhilePaused()
    {
        // Four seconds at -1 on both axes and ten scroll steps go past the limits, so the rig must
        // stop at -30 on x and z and the size at 1.
        Run(NewMatch + "axis Horizontal -1\naxis Vertical -1\nwait 4\nscroll 10");
        Transform rig = Find("CameraRig").transform;
        Assert.Equal(new Vector3(-30, 0, -30), rig.position);
        Assert.Equal(1f, Get<Camera>("Main Camera").orthographicSize);

        // Seven seconds the other way must stop at the opposite bound, 30.
        Run("axis Horizontal 1\naxis Vertical 1\nwait 7");
        Assert.Equal(new Vector3(30, 0, 30), rig.position);

        // With the settings screen open, neither pan nor scroll may change the rig or the size.
        Run("ui Btn_Settings\naxis Horizontal -1\nscroll -5\nwait 1");
        Assert.Equal(new Vector3(30, 0, 30), rig.position);
        Assert.Equal(1f, Get<Camera>("Main Camera").orthographicSize);
    }

    [Fact]
    public void ClickingABoxAndEscapeSelectUnitsAndClickingTheLonghouseShowsItsPanel()
    {
        Run(NewMatch + "click left Worker1");
        Assert.Equal(new[] { Find("Worker1") }, Selected);
        Assert.True(Circle("Worker1"));

        // The box from (-6,0,9) to (2,0,4) must take in all three workers.
        Run(BoxAllWorkers);
        Assert.Equal(3, Selected.Count);
        Assert.True(Circle("Worker3"));

        Run("key Escape");
        Assert.Empty(Selected);
        Assert.False(Circle("Worker1"));

        // Clicking a building after a box selection empties the unit list. The building is held
        // apart, is returned by GetSelectedObject, and shows its circle and TrainingPanel.
        Run(BoxAllWorkers + "click left Longhouse");
        Assert.Empty(Selected);
        Assert.True(Find("TrainingPanel").activeSelf);
        Assert.True(Circle("Longhouse"));
        Assert.Same(Find("Longhouse"), Manager<SelectionManager>().GetSelectedObject());

        Run("click left Boat");
        // Selecting Boat replaces the Longhouse, turning on BoatPanel and Boat's circle and
        // turning off TrainingPanel and Longhouse's circle.
        Assert.Equal(new[] { true, false, false, true }, Shown("BoatPanel", "TrainingPanel", "Longhouse/Circle", "Boat/Circle"));
    }

    [Fact]
    public void ShiftClickTogglesAUnitAndAGroundClickDeselectsAll()
    {
        // With shift held, clicks add Worker2 and Worker3 and a second click on Worker1 removes
        // it. The expected array also fixes the list order.
        Run(NewMatch + "click left Worker1\npress shift\nclick left Worker2\nclick left Worker3\nclick left Worker1\nrelease shift\nframes 1");
        Assert.Equal(new[] { Find("Worker2"), Find("Worker3") }, Selected);
        Assert.False(Circle("Worker1"));

        Run("click left Worker2");
        Assert.Equal(new[] { Find("Worker2") }, Selected);
        Assert.False(Circle("Worker3"));

        Run("click left 5 0 -5");
        Assert.Empty(Selected);
        Assert.False(Circle("Worker2"));

        // The drag is released while a UI button is hovered, and only Worker1 stays selected.
        // Moving the pointer to (2,0,4) after the release must not widen the box.
        Run("point -6 0 9\npress left\nframes 1\npoint -3 0 4\nframes 2\nhover Btn_Buildings\nrelease left\nframes 1\nunhover\npoint 2 0 4\nframes 2");
        Assert.Equal(new[] { Find("Worker1") }, Selected);
    }

    [Fact]
    public void RightClickingTheGroundWalksSelectedUnitsThereAndClearsTheirTasks()
    {
        // The Tree1 order sets a harvest target, and the later ground order must clear it.
        // harvestPoint is null while the worker is still running.
        Run(NewMatch + "click left Worker1\nclick right Tree1\nclick right 5 0 -5\nwait 1");
        Animator animator = Get<Animator>("Worker1");
        Assert.True(animator.GetBool("Running"));
        Assert.Null(Field<GameObject>(Get<ResourceHarvesting>("Worker1"), "harvestPoint"));

        Run("wait 5");
        Vector3 position = Find("Worker1").transform.position;
        Assert.Equal(5f, position.x, 1);
        Assert.Equal(-5f, position.z, 1);
        Assert.False(animator.GetBool("Running"));
        // Worker2 was not selected, so it must still be at its starting spot.
        Assert.Equal(new Vector3(-2, 0, 6), Find("Worker2").transform.position);
    }

    [Fact]
    public void WorkersHarvestATreeCarryTheWoodHomeAndTheTreeDisappears()
    {
        // Thirty seconds let Worker3 fell Tree1 and deliver its wood: wood rises from 1000 to 1020
        // and the inventory returns to 0.
        Run(NewMatch + "click left Worker3\nclick right Tree1\nwait 30");

        Assert.True(Get<Animator>("Worker3").IsTriggerSet("Attack"));
        Assert.Null(Find("Tree1"));
        Assert.Equal("1020", Text("Txt_Wood"));
        // Power is the integer tenth of wood plus stone plus food. With 10 food, (2020 + 10) / 10
        // = 203.
        Assert.Equal((2020 + int.Parse(Text("Txt_Food"))) / 10, int.Parse(Text("Txt_Power")));
        Assert.Equal(0, Field<int>(Get<ResourceHarvesting>("Worker3"), "resourcesInInventory"));
    }

    [Fact]
    public void TheFarmAddsItsFoodEveryFiveSeconds()
    {
        Run(NewMatch + "wait 4.6");
        Assert.Equal("0", Text("Txt_Food"));

        Run("wait 5.6");
        Assert.Equal("10", Text("Txt_Food"));
    }

    [Fact]
    public void ABlueprintFollowsThePointerRotatesAndIsPaidForWhenPlaced()
    {
        // After five frames the blueprint has followed the pointer to (0,0,-10). R turns it to 45
        // degrees about y, and nothing is charged before placement.
        Run(NewMatch + "ui Btn_Buildings\nui Btn_BuildStorage\npoint 0 0 -10\nframes 5\nkey R");
        Transform blueprint = Find("StorageBlueprint(Clone)").transform;
        Assert.Equal(0f, blueprint.position.x, 1);
        Assert.Equal(-10f, blueprint.position.z, 1);
        Assert.Equal(45f, blueprint.eulerAngles.y, 1);
        Assert.Equal("1000", Text("Txt_Wood"));

        Run("click left");
        Assert.True(Find("StorageBlueprint(Clone)/Visuals").activeSelf);
        // Placing a Storage costs 100 wood and 50 stone.
        Assert.Equal(new[] { "900", "950" }, new[] { Text("Txt_Wood"), Text("Txt_Stone") });
    }

    [Fact]
    public void ABlueprintIsPlacedOnlyClearOfUnitsAndEscapeCancelsItForFree()
    {
        // Over Worker1 the click must not place the blueprint: Visuals stay hidden and the wood is
        // untouched.
        Run(NewMatch + "ui Btn_Buildings\nui Btn_BuildStorage\npoint Worker1\nframes 5\nclick left\nframes 2");
        Assert.False(Find("StorageBlueprint(Clone)/Visuals").activeSelf);
        Assert.Equal("1000", Text("Txt_Wood"));

        Run("point 0 0 -10\nframes 5\nclick left");
        Assert.True(Find("StorageBlueprint(Clone)/Visuals").activeSelf);

        // Escape on a second blueprint leaves only the placed one's BuildingProgress, and wood
        // stays at 900, the amount after the first placement.
        Run("ui Btn_Buildings\nui Btn_BuildStorage\npoint 10 0 -10\nframes 5\nkey Escape\nframes 1");
        Assert.Single(Object.FindObjectsOfType<BuildingProgress>());
        Assert.Equal("900", Text("Txt_Wood"));
    }

    [Fact]
    public void BuildingCostsAreRefusedWhenShortAndPaidInFull()
    {
        Run(NewMatch);
        ResourceManager resources = Manager<ResourceManager>();
        // Writing resourceCount sets exact stock. 99 wood is one short of 100, so the button logs
        // a refusal and spawns no blueprint.
        resources.resourceCount[ResourceManager.eResources.wood] = 99;
        Run("ui Btn_Buildings\nui Btn_BuildStorage");
        Assert.Contains("Not enough resources", Output.ToString());
        Assert.Null(Find("StorageBlueprint(Clone)"));

        resources.resourceCount[ResourceManager.eResources.wood] = 100;
        // Enough wood with 49 stone is refused as well, so every resource in the cost is checked.
        resources.resourceCount[ResourceManager.eResources.stone] = 49;
        Run("ui Btn_BuildStorage");
        Assert.Null(Find("StorageBlueprint(Clone)"));

        // Exactly 100 wood, 50 stone and 0 food leave every counter at 0 after placement, so a
        // stock equal to the cost is accepted and paid in full.
        resources.resourceCount[ResourceManager.eResources.stone] = 50;
        Run("ui Btn_BuildStorage\npoint 0 0 -10\nframes 5\nclick left");
        Assert.True(Find("StorageBlueprint(Clone)/Visuals").activeSelf);
        Assert.Equal(new[] { "0", "0", "0" }, new[] { Text("Txt_Wood"), Text("Txt_Food"), Text("Txt_Stone") });
    }

    [Fact]
    public void WorkersRaiseAPlacedBlueprintIntoAFinishedBuilding()
    {
        Run(NewMatch + "ui Btn_Buildings\nui Btn_BuildStorage\npoint 0 0 -10\nframes 5\nclick left\n" + BoxAllWorkers + "click right StorageBlueprint(Clone)\nwait 4");
        BuildingProgress progress = Get<BuildingProgress>("StorageBlueprint(Clone)");
        int built = Field<int>(progress, "buildProgress");
        Run("wait 2");
        // Three workers add 30 progress in two seconds. Visuals rise from -2 by progress/50, so
        // progress 60 puts them at -2 + 1.2 = -0.8.
        Assert.Equal(built + 30, Field<int>(progress, "buildProgress"));
        Assert.Equal(-2f + (built + 30) / 50f, progress.Visuals.transform.localPosition.y, 3);

        Run("wait 8");
        Assert.Null(Find("StorageBlueprint(Clone)"));
        GameObject storage = Find("Storage(Clone)");
        Assert.Contains(storage, Manager<BuildingManager>().buildingsList);
        // The == comparison uses Unity's GameObject equality, which also treats a destroyed object
        // as null, unlike Assert.Null.
        Assert.All(new[] { "Worker1", "Worker2", "Worker3" }, w => Assert.True(Field<GameObject>(Get<Build>(w), "buildTarget") == null));
    }

    [Fact]
    public void TrainingAtTheLonghouseSpawnsAWorkerNearItsSpawnZone()
    {
        Run(NewMatch + "click left Longhouse\nui Btn_TrainWorker\nframes 2");

        GameObject unit = Assert.Single(Manager<UnitManager>().Units, u => u.name == "Worker(Clone)");
        Vector3 position = unit.transform.position;
        Assert.InRange(position.x, -7f, 3f);
        Assert.InRange(position.z, -3f, 2f);

        // A spawn requested at z 80 comes back at z 70, pulled inside the map.
        GameObject edge = Manager<UnitManager>().SpawnUnit(unit, new Vector3(0, 0, 80));
        Assert.Equal(70f, edge.transform.position.z, 3);
    }

    [Fact]
    public void PowerUnlocksButtonsShownWhenAPanelOpens()
    {
        Run(NewMatch + "click left Longhouse");
        Assert.False(Find("Btn_TrainArcher").activeSelf);
        Run("ui Btn_Buildings");
        Assert.True(Find("Btn_BuildStorage").activeSelf);
        Assert.False(Find("Btn_BuildFarm").activeSelf);

        // After 10.2 seconds, 10 food gives (1000 + 10 + 1000) / 10 = 201. Buttons refresh only
        // when a panel opens, so Btn_Buildings is pressed to close and then reopen it.
        Run("wait 10.2\nui Btn_Buildings\nui Btn_Buildings");
        Assert.Equal("201", Text("Txt_Power"));
        Assert.True(Find("Btn_BuildFarm").activeSelf);
        Run("click left Longhouse");
        Assert.True(Find("Btn_TrainArcher").activeSelf);
    }

    [Fact]
    public void PowerThresholdsAreStrictAndEveryTierPassedInAFrameUnlocks()
    {
        Run(NewMatch);
        ResourceStorage storage = Get<ResourceStorage>("Longhouse");
        // 1000 more stone gives (1000 + 0 + 2000) / 10 = 300. At exactly 300, Btn_Tier3 must still
        // be hidden.
        storage.DepositResources(ResourceManager.eResources.stone, 1000);
        Run("frames 2\nui Btn_Buildings");
        Assert.Equal("300", Text("Txt_Power"));
        Assert.True(Find("Btn_BuildFarm").activeSelf);
        Assert.False(Find("Btn_Tier3").activeSelf);

        // 7010 more wood gives (8010 + 0 + 2000) / 10 = 1001 in one step. All four tier buttons
        // must show, so each threshold crossed in a single frame unlocks.
        storage.DepositResources(ResourceManager.eResources.wood, 7010);
        Run("frames 2\nui Btn_Buildings\nui Btn_Buildings");
        Assert.Equal("1001", Text("Txt_Power"));
        Assert.Equal(new[] { true, true, true, true }, Shown("Btn_Tier6", "Btn_Tier5", "Btn_Tier4", "Btn_Tier3"));
    }
}
