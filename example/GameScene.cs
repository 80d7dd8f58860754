// Scene 1, the game: managers, music, fader, camera rig, ground, the player's longhouse, farm and
// workers, resources, a boat with turrets, the enemy settlement, the prefabs they spawn, and the UI.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Scenes;

public static class GameScene
{
    public static void Build()
    {
        NavMesh.AddWalkableArea(new Vector3(0, 0, 10), new Vector2(100, 120));
        GameObject managers = Obj("Managers");
        UnitManager unitManager = managers.AddComponent<UnitManager>();
        BuildingManager buildingManager = managers.AddComponent<BuildingManager>();
        ResourceManager resourceManager = managers.AddComponent<ResourceManager>();
        UiManager uiManager = managers.AddComponent<UiManager>();
        SelectionManager selection = managers.AddComponent<SelectionManager>();
        UnlockItems unlockItems = managers.AddComponent<UnlockItems>();
        SaveManager saveManager = managers.AddComponent<SaveManager>();
        SettingsManager settings = managers.AddComponent<SettingsManager>();
        EndGame endGame = managers.AddComponent<EndGame>();
        GameObject worker = Prefab(Human("Worker", 0, 0, null));
        GameObject archer = Prefab(Human("Archer", 0, 0, Arrow()));
        unitManager.units = new List<UnitManager.TrainableUnits>
        {
            new UnitManager.TrainableUnits { woodCost = 50, unit = worker },
            new UnitManager.TrainableUnits { woodCost = 80, stoneCost = 20, unit = archer }
        };
        buildingManager.buildings = new List<BuildingManager.Buildings>
        {
            new BuildingManager.Buildings { woodCost = 100, stoneCost = 50, building = Blueprint("Storage", false) },
            new BuildingManager.Buildings { woodCost = 150, stoneCost = 100, building = Blueprint("Farm", true) }
        };

        GameObject music = Obj("MusicManager");
        music.AddComponent<AudioSource>().playOnAwake = false;
        MusicManager musicManager = music.AddComponent<MusicManager>();
        Set(musicManager, "music", new List<AudioClip> { Clip("Music_Village", 8), Clip("Music_Fjord", 8) });
        Set(musicManager, "actionMusic", new List<AudioClip> { Clip("Music_Battle", 8) });
        Fader(Obj("SceneChanger").AddComponent<SceneChanger>());

        // Camera rig: an orthographic camera looking down at the map from the south.
        GameObject rig = Obj("CameraRig");
        CameraMovement cameraMovement = rig.AddComponent<CameraMovement>();
        GameObject view = Obj("Main Camera", rig.transform, 0, 40, -30);
        view.tag = "MainCamera";
        view.transform.localRotation = Quaternion.Euler(50, 0, 0);
        Camera camera = view.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 35;
        view.AddComponent<AudioListener>();
        GameObject gameAudio = Obj("GameAudio", view.transform);
        gameAudio.AddComponent<AudioSource>().playOnAwake = false;
        // The scene's own SFXManager, which the boat's turrets find when no unit is ashore.
        Set(gameAudio.AddComponent<SFXManager>(), "soundEffects", SoundEffects());
        Set(cameraMovement, "mainCamera", camera);
        Set(cameraMovement, "minXposition", -30f);
        Set(cameraMovement, "maxXposition", 30f);
        Set(cameraMovement, "minZposition", -30f);
        Set(cameraMovement, "maxZposition", 30f);
        BoxCollider ground = Obj("Ground", layer: 7).AddComponent<BoxCollider>();
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(200, 1, 200);

        // The player's side.
        GameObject longhouse = Structure("Longhouse", -10, 0, new Vector3(6, 3, 6), 500, true);
        GameObject alert = Obj("Alert", longhouse.transform, 0, 4, 0);
        alert.SetActive(false);
        Set(longhouse.AddComponent<Settlement>(), "alertObject", alert);
        longhouse.AddComponent<ResourceStorage>();
        TrainingBuilding training = longhouse.AddComponent<TrainingBuilding>();
        Set(training, "units", new List<GameObject> { worker, archer });
        Set(training, "spawnZone", Obj("SpawnZone", longhouse.transform, 8, 0, -8));
        Set(longhouse.AddComponent<UIType>(), "uiType", eUITypes.trainingBuilding);
        Farm(-22, 10);
        for (int i = 0; i < 3; i++)
        {
            Human("Worker" + (i + 1), -4 + 2 * i, 6, null);
        }
        Resource("Tree1", 10, 10, ResourceManager.eResources.wood, 20);
        Resource("Tree2", 14, 13, ResourceManager.eResources.wood, 50);
        Resource("Stone", 15, 3, ResourceManager.eResources.stone, 50);
        Boat();

        // The enemy: a settlement spawning raiders (spawn zone child 3) and one raider nearby.
        GameObject raider = Prefab(Raider("Raider", 0, 0));
        GameObject enemy = Structure("EnemySettlement", 0, 60, new Vector3(8, 4, 8), 100, false);
        Body(enemy, new Vector3(8, 4, 8));
        GameObject spawnZone = Obj("SpawnZone", enemy.transform, 0, 0, -6);
        enemy.AddComponent<EnemyBuilding>();
        enemy.AddComponent<Enemy>();
        EnemySettlement enemySettlement = enemy.AddComponent<EnemySettlement>();
        Set(enemySettlement, "enemy", raider);
        Set(enemySettlement, "spawnZone", spawnZone);
        Raider("Raider", 22, 36);

        // UI: counters, build, training and boat panels, save, settings, loading and end screens.
        Transform canvas = Canvas(out EventSystem events);
        Set(selection, "graphicRaycaster", canvas.GetComponent<GraphicRaycaster>());
        Set(selection, "eventSystem", events);
        foreach (string counter in new[] { "wood", "food", "stone", "power" })
        {
            Set(resourceManager, counter + "Counter", Text("Txt_" + char.ToUpper(counter[0]) + counter.Substring(1), canvas));
        }
        Button("Btn_Buildings", canvas, uiManager.ShowBuildingScreen);
        GameObject buildingScreen = Ui("BuildingScreen", canvas);
        GameObject trainingPanel = Ui("TrainingPanel", canvas, false);
        GameObject boatPanel = Ui("BoatPanel", canvas, false);
        // Unlocked by power: 0 above 200 (UiManager), 1 above 100, 2 above 200, 3 above 300,
        // 4 above 400, 5 above 500, 6 above 1000 (UnlockItems).
        List<GameObject> unlockable = new List<GameObject>
        {
            CostButton("Btn_TrainArcher", trainingPanel.transform, () => uiManager.TrainInfantry(1), 1, true),
            CostButton("Btn_BuildStorage", buildingScreen.transform, () => buildingManager.SpawnBlueprintBuilding(0), 0, false),
            CostButton("Btn_BuildFarm", buildingScreen.transform, () => buildingManager.SpawnBlueprintBuilding(1), 1, false)
        };
        for (int i = 3; i < 7; i++)
        {
            unlockable.Add(Button("Btn_Tier" + i, buildingScreen.transform, null));
        }
        CostButton("Btn_TrainWorker", trainingPanel.transform, () => uiManager.TrainInfantry(0), 0, true);
        Button("Btn_Unload", boatPanel.transform, uiManager.UnloadUnits);
        Set(uiManager, "buildingScreen", buildingScreen);
        Set(uiManager, "gameObjects", new List<GameObject> { trainingPanel, boatPanel });
        Set(uiManager, "eUITypes", new List<eUITypes> { eUITypes.trainingBuilding, eUITypes.boat });
        Set(unlockItems, "uiButtons", unlockable);
        Set(unlockItems, "isUnlocked", Enumerable.Repeat(false, 7).ToList());
        Button("Btn_Save", canvas, saveManager.SaveGame);
        Settings(settings, canvas, false);
        GameObject loading = Ui("Img_LoadingScreen", canvas);
        Text("Txt_Loading", loading.transform, "Loading...");
        Set(saveManager, "loadingScreen", loading);
        GameObject end = Ui("EndGameScreen", canvas, false);
        Set(endGame, "endGameScreen", end);
        Set(endGame, "titleText", Text("Txt_EndTitle", end.transform));
        Set(endGame, "descriptionText", Text("Txt_EndDescription", end.transform));
        Button("Btn_EndMenu", end.transform, settings.ReturnToMainMenuWithoutSaving);
    }

    // A building: circle (child 0), click collider (child 1), Health; the player's are Buildings.
    private static GameObject Structure(string name, float x, float z, Vector3 size, int health, bool player)
    {
        GameObject go = Clickable(Obj(name, null, x, 0, z), size);
        Set(go.AddComponent<Health>(), "health", health);
        if (player)
        {
            go.AddComponent<Building>();
            go.AddComponent<SelectionUI>();
        }
        return go;
    }

    // A collider off layer 6, which the arrows' line-of-sight ray and trigger need.
    private static void Body(GameObject go, Vector3 size)
    {
        BoxCollider box = Obj("Body", go.transform).AddComponent<BoxCollider>();
        box.center = new Vector3(0, size.y / 2 - 0.5f, 0);
        box.size = size * 0.9f;
    }

    private static GameObject Farm(float x, float z)
    {
        GameObject farm = Structure("Farm", x, z, new Vector3(5, 2, 5), 150, true);
        ResourceProduction production = farm.AddComponent<ResourceProduction>();
        Set(production, "resource", ResourceManager.eResources.food);
        Set(production, "productionAmount", 5);
        Set(production, "productionInterval", 5);
        return farm;
    }

    // A blueprint: Visuals (child 0), bpVisuals (child 1), click collider, kinematic body, sound.
    private static GameObject Blueprint(string kind, bool farm)
    {
        GameObject finished = farm ? Farm(0, 0) : Structure("Storage", 0, 0, new Vector3(4, 3, 4), 150, true);
        if (!farm)
        {
            finished.AddComponent<ResourceStorage>();
        }
        Prefab(finished);
        GameObject blueprint = Obj(kind + "Blueprint");
        BuildingProgress progress = blueprint.AddComponent<BuildingProgress>();
        progress.Visuals = Obj("Visuals", blueprint.transform);
        Set(progress, "bpVisuals", Obj("BpVisuals", blueprint.transform));
        Set(progress, "building", finished);
        Set(progress, "VisualsStartPosition", -2f);
        Set(progress, "VisualsDistance", 2f);
        Clickable(blueprint, new Vector3(4, 3, 4), false);
        Rigidbody body = blueprint.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        AudioSource sound = blueprint.AddComponent<AudioSource>();
        sound.playOnAwake = false;
        sound.clip = Clip("Building_Complete", 2);
        return Prefab(blueprint);
    }

    private static void Resource(string name, float x, float z, ResourceManager.eResources type, int amount)
    {
        Resource resource = Clickable(Obj(name, null, x, 0, z), new Vector3(1.5f, 4, 1.5f), false).AddComponent<Resource>();
        Set(resource, "resource", type);
        Set(resource, "initialResourceAmount", amount);
    }

    // A player unit with every part that the selection, combat and health code call unchecked.
    private static GameObject Human(string name, float x, float z, GameObject arrow)
    {
        GameObject go = Clickable(Obj(name, null, x, 0, z), new Vector3(1, 2, 1));
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Movement>();
        Attack attack = go.AddComponent<Attack>();
        Set(attack, "attackRange", arrow != null ? 12f : 3f);
        Set(attack, "projectile", arrow);
        Set(attack, "projectileHeight", 1.5f);
        Set(go.AddComponent<AgroRange>(), "agroRange", 15f);
        Set(go.AddComponent<Build>(), "buildRange", 4f);
        ResourceHarvesting harvesting = go.AddComponent<ResourceHarvesting>();
        Set(harvesting, "harvestRange", 3f);
        Set(harvesting, "depositRange", 6f);
        Set(harvesting, "harvestAmount", 5);
        Set(harvesting, "maxResources", 10);
        Set(go.AddComponent<Garrison>(), "size", 1);
        go.AddComponent<Health>();
        go.AddComponent<SelectionUI>();
        Animate(go);
        go.AddComponent<AudioSource>().playOnAwake = false;
        Set(go.AddComponent<SFXManager>(), "soundEffects", SoundEffects());
        go.AddComponent<Infantry>();
        go.AddComponent<Unit>();
        return go;
    }

    private static List<AudioClip> SoundEffects()
    {
        string[] sounds = { "Sfx_Strike", "Sfx_Chop", "Sfx_Hammer", "Sfx_Charge", "Sfx_Death", "Sfx_Step", "Sfx_Cheer", "Sfx_Turret" };
        return sounds.Select(s => Clip(s, 1)).ToList();
    }

    private static GameObject Raider(string name, float x, float z)
    {
        GameObject go = Clickable(Obj(name, null, x, 0, z), new Vector3(1, 2, 1));
        Body(go, new Vector3(1, 2, 1));
        go.AddComponent<Enemy>();
        NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
        agent.speed = 2;
        // Wired here, as the engine's prefab would be, so a wave can be sent in the spawn frame.
        go.AddComponent<Movement>().agent = agent;
        Set(go.AddComponent<Attack>(), "attackRange", 3f);
        Set(go.AddComponent<AgroRange>(), "agroRange", 15f);
        Set(go.AddComponent<Health>(), "health", 30);
        Set(go.AddComponent<RandomMovement>(), "range", 4f);
        Animate(go);
        return go;
    }

    private static void Animate(GameObject go)
    {
        go.AddComponent<Animator>();
        Set(go.AddComponent<HumanAnimation>(), "timeTillDamage", 0.5f);
    }

    private static GameObject Arrow()
    {
        GameObject arrow = Obj("Arrow");
        Projectile projectile = arrow.AddComponent<Projectile>();
        Set(projectile, "projectileSpeed", 15f);
        Set(projectile, "projectileDamage", 15);
        Rigidbody body = arrow.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        CapsuleCollider capsule = arrow.AddComponent<CapsuleCollider>();
        capsule.isTrigger = true;
        capsule.radius = 0.1f;
        capsule.height = 0.8f;
        capsule.direction = 2;
        return Prefab(arrow);
    }

    // The boat: units garrison up to maxCapacity; its turrets strike with the garrison's damage.
    // It lies just off the shore, so Unload puts the garrison on land beside it.
    private static void Boat()
    {
        GameObject boat = Clickable(Obj("Boat", null, 52.5f, 0, -25), new Vector3(3, 2, 8));
        boat.AddComponent<Boat>();
        UnitCapacity capacity = boat.AddComponent<UnitCapacity>();
        Set(capacity, "maxCapacity", 3);
        Set(capacity, "garrisonDamage", 10);
        Set(capacity, "turrets", new[] { Turret(boat, "Turret1", -2), Turret(boat, "Turret2", 2) });
        Set(boat.AddComponent<UIType>(), "uiType", eUITypes.boat);
        boat.AddComponent<SelectionUI>();
        Set(boat.AddComponent<Health>(), "health", 200);
    }

    // Turrets never walk (Movement disabled, so Attack treats them as fixed) and never strike
    // themselves (no damage, range 1); Movement's agent is set for Health's unchecked calls.
    private static GameObject Turret(GameObject boat, string name, float z)
    {
        GameObject turret = Obj(name, boat.transform, 0, 1, z);
        Movement movement = turret.AddComponent<Movement>();
        movement.agent = turret.AddComponent<NavMeshAgent>();
        movement.enabled = false;
        Attack attack = turret.AddComponent<Attack>();
        Set(attack, "attackDamage", 0);
        Set(attack, "attackRange", 1f);
        Set(turret.AddComponent<AgroRange>(), "agroRange", 20f);
        turret.AddComponent<Health>();
        return turret;
    }

    // A button with ExtraInfo: its cost labels and an info panel shown while hovered.
    private static GameObject CostButton(string name, Transform parent, UnityAction action, int id, bool isUnit)
    {
        GameObject button = Button(name, parent, action);
        ExtraInfo info = button.AddComponent<ExtraInfo>();
        Set(info, "woodCounter", Text("Wood", button.transform));
        Set(info, "foodCounter", Text("Food", button.transform));
        Set(info, "stoneCounter", Text("Stone", button.transform));
        Set(info, "infoObject", Ui("Info", button.transform));
        Set(info, "ID", id);
        Set(info, "isUnit", isUnit);
        return button;
    }
}
