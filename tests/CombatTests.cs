/*
 * Each test plays a fresh match through scripted input and checks the combat rules: melee and
 * arrow hits, which foe idle units and raiders pick, raider spawning and waves, boat garrisons,
 * and the win and loss screens. xUnit builds a new instance for every test, so the constructor's
 * Run(NewMatch) gives each test its own match. The helpers spawn raiders from the settlement's own
 * prefab, pin them in place, train archers, and read or set private fields through Field and
 * SetField. Waits go through Until with a bound, so a rule that never fires stops the test rather
 * than hanging it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>
    /// Drags a selection box from (-5, 0, 9) to (-1, 0, 4), with frames between press, move and
    /// release; the boat tests that use it expect Worker1 and Worker2 to be the units selected.
    /// </summary>
    private const string SelectTwoWorkers = "point -5 0 9\npress left\nframes 1\npoint -1 0 4\nframes 2\nrelease left\nframes 1";

    public CombatTests()
    {
        Run(NewMatch);
    }

    private static GameObject Raider(float x, float z)
    {
        // Copies the settlement's private "enemy" prefab, so these raiders match the ones the camp
        // spawns; the name carries the coordinates (for example "Raider25,-4") so scripts can
        // click a raider by name.
        GameObject prefab = Field<GameObject>(Get<EnemySettlement>("EnemySettlement"), "enemy");
        GameObject raider = UnityEngine.Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity);
        raider.name = "Raider" + x + "," + z;
        return raider;
    }

    // Neither wanders nor seeks foes: it only fights back.
    private static GameObject Still(GameObject raider)
    {
        // With wandering off and agroRange at 0, the raider moves or picks a target only when it
        // is attacked.
        raider.GetComponent<RandomMovement>().enabled = false;
        SetField(raider.GetComponent<AgroRange>(), "agroRange", 0f);
        return raider;
    }

    // Archers unlock above power 200; the match starts at 200.
    private static GameObject Archer(float x, float z)
    {
        // The item is unlocked directly, so the test does not depend on reaching the power
        // threshold. Find looks the archer up by its clone name, so each test should train at most
        // one archer.
        Manager<UnlockItems>().UnlockItem(0);
        Run("click left Longhouse\nui Btn_TrainArcher\nframes 2");
        GameObject archer = Find("Archer(Clone)");
        archer.transform.position = new Vector3(x, 0, z);
        return archer;
    }

    private static Projectile Arrow()
    {
        return UnityEngine.Object.FindObjectOfType<Projectile>();
    }

    private static int Health(GameObject go)
    {
        return Field<int>(go.GetComponent<Health>(), "health");
    }

    private static List<GameObject> Garrisoned()
    {
        return Field<List<GameObject>>(Get<UnitCapacity>("Boat"), "garrisonnedUnits");
    }

    private bool Saved()
    {
        // The save counts as present while scene_1.json exists in the save folder; the
        // end-of-match tests expect it to be deleted.
        return File.Exists(Path.Combine(SaveFolder, "scene_1.json"));
    }

    [Fact]
    public void AWorkerKillsARaiderThatStrikesBackAndRegularMusicReturns()
    {
        AudioSource music = Get<AudioSource>("MusicManager");
        GameObject raider = Still(Find("Raider"));

        // Ordering an attack switches the music to battle at once. After the kill,
        // actionMusicPlaying is already false, but the battle clip still plays 4.5 s later and is
        // replaced by a regular track within one more second.
        Run("click left Worker3\nclick right Raider\nframes 2");
        Assert.Equal("Music_Battle", music.clip.name);
        Until(() => raider == null, 2400);

        Assert.True(Health(Find("Worker3")) < 100);
        // The dead raider must be removed from the Enemies list, not left there as a destroyed
        // entry.
        Assert.DoesNotContain(Manager<UnitManager>().Enemies, e => e == null);
        Assert.False(Field<bool>(Get<MusicManager>("MusicManager"), "actionMusicPlaying"));
        Run("wait 4.5");
        Assert.Equal("Music_Battle", music.clip.name);
        Run("wait 1");
        Assert.Contains(music.clip, Field<List<AudioClip>>(Get<MusicManager>("MusicManager"), "music"));
    }

    [Fact]
    public void AKillerTurnsAtOnceToTheNextRaiderInRange()
    {
        GameObject raider = Still(Find("Raider"));
        // The second raider is pinned as well, so it becomes Worker3's target only if the killer
        // switches to it, not because it attacks first.
        GameObject next = Still(Raider(22, 41));

        Run("click left Worker3\nclick right Raider");
        Until(() => raider == null, 2400);

        Assert.Equal(next, Get<Attack>("Worker3").GetTarget());
    }

    [Fact]
    public void AnArrowShotFromBeyondTenHitsSticksVanishesAndDrawsNoCounterattack()
    {
        // Archer at z -15 and raider at z -4 are 11 apart. With 1000 health the raider survives,
        // and 1000 down to 985 means one arrow deals 15. The arrow must stay parented to the
        // raider, must not give the raider a target, and must be gone within 10 s.
        Archer(25, -15);
        GameObject raider = Still(Raider(25, -4));
        SetField(raider.GetComponent<Health>(), "health", 1000);

        Run("click left Archer(Clone)\nclick right " + raider.name);
        Until(() => Arrow() != null, 300);
        Projectile arrow = Arrow();
        Until(() => Health(raider) < 1000, 120);

        Assert.Equal(985, Health(raider));
        Assert.Equal(raider.transform, arrow.transform.parent);
        Assert.Null(raider.GetComponent<Attack>().GetTarget());
        Run("wait 10");
        Assert.True(arrow == null);
    }

    [Fact]
    public void AnArcherWithABlockedLineHoldsFireAndClosesIn()
    {
        // The attack timer is preset. The second pinned raider at z -9.5 stands on the straight
        // line from the archer (z -15) to the target (z -4).
        GameObject archer = Archer(25, -15);
        SetField(archer.GetComponent<Attack>(), "timer", 4f);
        GameObject raider = Still(Raider(25, -4));
        Still(Raider(25, -9.5f));

        Run("click left Archer(Clone)\nclick right " + raider.name + "\nwait 1");

        Assert.Null(Arrow());
        // The archer fired nothing, yet it moved more than one unit toward the target.
        Assert.True(archer.transform.position.z > -14);
    }

    [Fact]
    public void IdleUnitsAndRaidersPickTheNearestFoeAndWanderersRoam()
    {
        // Of the two new raiders, the one at z 10 is nearer to the workers than the one at z 17.
        // The pre-placed raider must have moved over 0.5, and its agent's destination must lie on
        // the NavMesh within 0.01 in area mask 1.
        GameObject near = Raider(-2, 10);
        Raider(-2, 17);
        GameObject wanderer = Find("Raider");
        Vector3 start = wanderer.transform.position;

        Run("wait 5.5");

        Assert.All(new[] { "Worker1", "Worker2", "Worker3" }, w => Assert.Equal(near, Get<Attack>(w).GetTarget()));
        Assert.Contains(near.GetComponent<Attack>().GetTarget(), Manager<UnitManager>().Units);
        Assert.True(Vector3.Distance(start, wanderer.transform.position) > 0.5f);
        Assert.True(NavMesh.SamplePosition(wanderer.GetComponent<NavMeshAgent>().destination, out _, 0.01f, 1));
    }

    [Fact]
    public void RaidersSpawnByPowerAndAFullWaveMarchesOnTheLonghouse()
    {
        EnemySettlement camp = Get<EnemySettlement>("EnemySettlement");
        // A wave of 2 marches once two more raiders exist. The assertions then expect a new wave
        // size in 25..29 and spawn intervals of 3 to 8.
        SetField(camp, "enemyCountToAttack", 2);
        List<GameObject> enemies = Manager<UnitManager>().Enemies;
        int before = enemies.Count;

        Until(() => enemies.Count == before + 2, 1200);
        Run("frames 1");

        Assert.All(enemies.Skip(before), r => Assert.Equal(Find("Longhouse"), r.GetComponent<Attack>().GetTarget()));
        Assert.InRange(Field<int>(camp, "enemyCountToAttack"), 25, 29);
        Assert.Equal(new[] { 3, 8 }, new[] { Field<int>(camp, "minSpawnInterval"), Field<int>(camp, "maxSpawnInterval") });

        // After 10000 stone is deposited, one or two more raiders must appear within 2 s of the
        // next pair.
        Get<ResourceStorage>("Longhouse").DepositResources(ResourceManager.eResources.stone, 10000);
        int count = enemies.Count;
        Until(() => enemies.Count == count + 2, 1200);
        count = enemies.Count;
        Run("wait 2");
        Assert.InRange(enemies.Count - count, 1, 2);
    }

    [Fact]
    public void AWaveThatOvershootsItsCountNeverMarches()
    {
        EnemySettlement camp = Get<EnemySettlement>("EnemySettlement");
        List<GameObject> wave = Field<List<GameObject>>(camp, "enemies");
        Until(() => wave.Count == 2, 1200);

        // The list already holds 2 raiders, so a count of 1 is passed rather than reached exactly.
        // The test expects the wave to stay at 2 and none of its raiders to get a target.
        SetField(camp, "enemyCountToAttack", 1);
        Run("wait 1");

        Assert.Equal(2, wave.Count);
        Assert.All(wave, r => Assert.Null(r.GetComponent<Attack>().GetTarget()));
    }

    [Fact]
    public void AgroIgnoresFoesBeyondOneHundredWhateverItsRange()
    {
        GameObject worker = Find("Worker1");
        // From the corner (-49, -49), even a range of 500 must not pick up any foe more than 100
        // away.
        SetField(worker.GetComponent<AgroRange>(), "agroRange", 500f);
        worker.transform.position = new Vector3(-49, 0, -49);

        Run("wait 6");

        Assert.All(Manager<UnitManager>().Enemies, e => Assert.True(Vector3.Distance(e.transform.position, worker.transform.position) > 100));
        Assert.Null(worker.GetComponent<Attack>().GetTarget());
    }

    [Fact]
    public void AMannedBoatFightsWithItsTurretsAndUnloadsOntoLand()
    {
        GameObject[] workers = { Find("Worker1"), Find("Worker2") };
        Run(SelectTwoWorkers + "\nclick right Boat");
        // Boarding shows in two ways: the workers are deactivated and listed in the boat's
        // garrison, in any order.
        Until(() => workers.All(w => !w.activeSelf), 600);
        Assert.Equal(workers.OrderBy(w => w.name), Garrisoned().OrderBy(w => w.name));

        GameObject raider = Raider(45, -15);
        // Raider health is first seen below 30 at exactly 20, after which the raider must still
        // die from the turrets alone.
        Until(() => Health(raider) < 30, 600);
        Assert.Equal(20, Health(raider));
        Until(() => raider == null, 1200);

        Run("click left Boat\nui Btn_Unload");
        Assert.Empty(Garrisoned());
        Assert.All(workers, w => Assert.True(w.activeSelf));
        // Both workers unload onto the same point, (50, 0, -25).
        Assert.All(workers, w => Assert.Equal(new Vector3(50, 0, -25), w.transform.position));
    }

    [Fact]
    public void ABoatTakesUnitsUpToItsCapacityTurnsAwayTheNextAndUnloadFreesTheRoom()
    {
        // Trains a fourth worker, then box-selects the units and sends them to the boat. Only
        // three fit, and Single throws unless exactly one unit with a Garrison component stays
        // outside.
        Run("click left Longhouse\nui Btn_TrainWorker\nframes 2\npoint -6 0 9\npress left\nframes 1\npoint 2 0 -12\nframes 2\nrelease left\nframes 1\nclick right Boat");
        Until(() => Garrisoned().Count == 3, 600);
        Run("wait 1");
        GameObject refused = Manager<UnitManager>().Units.Single(u => u.GetComponent<Garrison>() != null && !Garrisoned().Contains(u));

        // The refused unit stays active, and both its garrison target and its movement target are
        // cleared.
        Assert.True(refused.activeSelf);
        Assert.Null(Field<GameObject>(refused.GetComponent<Garrison>(), "garrisonTarget"));
        Assert.Null(Field<GameObject>(refused.GetComponent<Movement>(), "target"));
        List<GameObject> boarded = Garrisoned().ToList();
        // Unloads the boat, reselects the units around the unload point and boards them again; the
        // same three must return.
        Run("click left Boat\nui Btn_Unload\npoint 48 0 -22\npress left\nframes 1\npoint 51 0 -28\nframes 2\nrelease left\nframes 1\nclick right Boat");
        Until(() => Garrisoned().Count == 3, 600);
        Assert.Equal(boarded.OrderBy(u => u.name), Garrisoned().OrderBy(u => u.name));
    }

    [Fact]
    public void ABoatDestroyedAtSeaReleasesItsGarrisonOntoWalkableGround()
    {
        GameObject boat = Find("Boat");
        GameObject[] workers = { Find("Worker1"), Find("Worker2") };
        Run(SelectTwoWorkers + "\nclick right Boat");
        Until(() => Garrisoned().Count == 2, 600);
        // Moves the boat out to sea and the hidden workers with it, so a release at their own
        // position would leave them off the NavMesh.
        boat.transform.position = new Vector3(45, 0, -70);
        Array.ForEach(workers, w => w.transform.position = boat.transform.position);

        // 200 damage destroys the boat. The workers must be active, standing on walkable ground,
        // and the Boats list must hold no destroyed entry.
        boat.GetComponent<Health>().LowerHealth(200, Find("Raider"));
        Run("frames 2");

        Assert.DoesNotContain(Manager<UnitManager>().Boats, b => b == null);
        Assert.All(workers, w => Assert.True(w.activeInHierarchy));
        Assert.All(workers, w => Assert.True(NavMesh.SamplePosition(w.transform.position, out _, 0.01f, 1)));
    }

    [Fact]
    public void DestroyingTheEnemySettlementWinsStopsTimeAndDeletesTheSave()
    {
        // Saves first so the test can check that winning deletes the save file.
        Run("ui Btn_Save\nframes 2");
        Assert.True(Saved());
        GameObject camp = Find("EnemySettlement");
        GameObject backWall = new GameObject("BackWall");
        backWall.AddComponent<BoxCollider>();
        backWall.transform.position = new Vector3(0, 0, 65);
        // The wall at z 65 becomes a child of the settlement; the workers' attack point is
        // expected at z 56, within one decimal place.
        backWall.transform.parent = camp.transform;

        Run(BoxAllWorkers + "click right EnemySettlement");
        Assert.Equal(56f, Field<Vector3>(Get<Attack>("Worker1"), "attackTargetPoint").z, 1);
        Until(() => camp == null, 3600);

        Assert.Equal("Victory", Text("Txt_EndTitle"));
        Assert.True(Find("EndGameScreen").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Saved());
    }

    [Fact]
    public void ARaiderRazingTheLonghouseLosesTheMatchAndDeletesTheSave()
    {
        Run("ui Btn_Save\nframes 2");
        GameObject longhouse = Find("Longhouse");
        // At 10 health the longhouse falls to a single raider.
        SetField(longhouse.GetComponent<Health>(), "health", 10);
        Raider(-18, -8);

        Until(() => longhouse == null, 1800);
        // A worker carrying resources after the longhouse is gone must not log a
        // NullReferenceException.
        SetField(Get<ResourceHarvesting>("Worker1"), "resourcesInInventory", 10);
        Run("frames 2");

        Assert.DoesNotContain("NullReferenceException", Output.ToString());
        Assert.Equal("You lost", Text("Txt_EndTitle"));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Saved());
    }
}
