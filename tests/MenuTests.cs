/*
 * Covers the menus around a match. This includes saving to scene_1.json in the temporary folder
 * and restoring it with Continue, deleting saves, and settings reaching the mixers, quality,
 * screen and scenes. It also covers the scene fade, cost labels and the attack alert.
 * MenuAndContinue goes back to the main menu without saving and then loads again, so restored
 * values can only come from the file written earlier. IntroMenuTests builds the host with the
 * intro enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class MenuTests : GameTest
{
    private const string MenuAndContinue = "ui Btn_Settings\nui Btn_MainMenuNoSave\nframes 2\nui Btn_Play\nui Btn_Continue\nframes 2";

    private string SaveFile => Path.Combine(SaveFolder, "scene_1.json");

    private static string[] Counters()
    {
        return new[] { Text("Txt_Wood"), Text("Txt_Food"), Text("Txt_Stone"), Text("Txt_Power") };
    }

    private static int Health(string name)
    {
        return Field<int>(Get<Health>(name), "health");
    }

    [Fact]
    public void ContinueBringsBackTheMatchAsSaved()
    {
        Run(NewMatch + BoxAllWorkers + "click right Raider");
        // The workers attack Raider until its health is below 30, so the save holds damage, with
        // up to 1200 frames allowed.
        Until(() => Health("Raider") < 30, 1200);
        Run("ui Btn_Save");
        // Straight after saving, the label reads Saving..., the loading image is hidden and time
        // runs at normal speed.
        Assert.Equal("Saving...", Text("Txt_Loading"));
        Assert.False(Find("Img_LoadingScreen").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(File.Exists(SaveFile));
        string[] counters = Counters();
        int[] health = { Health("Raider"), Health("Worker1"), Health("Worker2"), Health("Worker3") };
        Vector3 position = Find("Worker1").transform.position;
        bool[] unlocked = Field<List<bool>>(Manager<UnlockItems>(), "isUnlocked").ToArray();

        // Six more seconds change the live match, so values that match after Continue must have
        // come from the save.
        Run("wait 6");
        Assert.Equal(1, Engine.ActiveSceneIndex);
        Run(MenuAndContinue);

        Assert.Equal(1, Engine.ActiveSceneIndex);
        Assert.Equal(counters, Counters());
        Assert.Equal(health, new[] { Health("Raider"), Health("Worker1"), Health("Worker2"), Health("Worker3") });
        Assert.InRange(Vector3.Distance(position, Find("Worker1").transform.position), 0f, 0.2f);
        Assert.Equal(unlocked, Field<List<bool>>(Manager<UnlockItems>(), "isUnlocked"));
    }

    [Fact]
    public void ContinueKeepsAHarvestedTreeGoneAndBringsBackATrainedWorker()
    {
        Run(NewMatch + BoxAllWorkers + "click right Tree1");
        // The tree is gone and a worker is trained before saving. After Continue the tree must
        // stay gone, and the trained worker must come back and be registered with UnitManager.
        Until(() => Find("Tree1") == null, 1800);
        Run("click left Longhouse\nui Btn_TrainWorker\nframes 2\nui Btn_Save\n" + MenuAndContinue);

        Assert.Null(Find("Tree1"));
        GameObject trained = Find("Worker(Clone)");
        Assert.NotNull(trained);
        Assert.Contains(trained, Manager<UnitManager>().Units);
    }

    [Fact]
    public void ContinueWithNoSaveStartsTheFirstSceneFresh()
    {
        // With no save file, Continue loads scene 1 with the default counters and logs no preload
        // message.
        Run("ui Btn_Play\nui Btn_Continue\nframes 2");

        Assert.Equal(1, Engine.ActiveSceneIndex);
        Assert.DoesNotContain("preload function", Output.ToString());
        Assert.Equal(new[] { "1000", "0", "1000", "200" }, Counters());
        Assert.False(Find("Img_LoadingScreen").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void DeleteSaveAndDeleteAllSavesRemoveTheFiles()
    {
        Run(NewMatch + "ui Btn_Save\nui Btn_Settings\nui Btn_DeleteSave");
        Assert.False(File.Exists(SaveFile));

        // A match save and a level save are written, so the folder holds both kinds before
        // Btn_DeleteSaves. Cancel keeps the files, and confirm must leave the folder empty.
        Run("ui Btn_Save\nui Btn_MainMenuNoSave\nframes 2\nscene 2\nui Btn_SaveLevel\nscene 0\nframes 1");
        Assert.True(File.Exists(SaveFile));
        Assert.False(Find("Warning").activeSelf);
        Run("ui Btn_DeleteSaves\nui Btn_CancelDelete");
        Assert.False(Find("Warning").activeSelf);
        Assert.True(File.Exists(SaveFile));
        Run("ui Btn_DeleteSaves\nui Btn_ConfirmDelete");

        Assert.False(Find("Warning").activeSelf);
        Assert.Empty(Directory.GetFileSystemEntries(SaveFolder));
    }

    [Fact]
    public void SettingsReachTheMixersTheScreenAndTheScenes()
    {
        // The sliders set each mixer's Volume to -35 and -12, Low is quality level 0, and
        // resolution option 0 is 1280 wide. Time stays stopped while settings are open.
        Run("ui Btn_Play\nui Btn_QuickStart\nframes 2\nui Btn_Settings\nui Slider_Music -35\nui Slider_SFX -12\n"
            + "ui Dropdown_Quality Low\nui Toggle_FullScreen false\nui Dropdown_Resolution 0\nui Btn_Help");
        SettingsManager settings = Manager<SettingsManager>();
        Field<AudioMixer>(settings, "musicAudioMixer").GetFloat("Volume", out float music);
        Field<AudioMixer>(settings, "sFXAudioMixer").GetFloat("Volume", out float sfx);

        Assert.Equal(1, Engine.ActiveSceneIndex);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { -35f, -12f }, new[] { music, sfx });
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.False(Screen.fullScreen);
        Assert.Equal(1280, Screen.width);
        Assert.Equal(4, Get<TMPro.TMP_Dropdown>("Dropdown_Resolution").options.Count);
        Assert.True(Find("HelpScreen").activeSelf);
        // Return closes both screens and sets timeScale back to 1.
        Run("ui Dropdown_Resolution 2\nui Dropdown_Quality High\nui Toggle_FullScreen true\nui Btn_Return");
        Assert.False(Find("SettingsScreen").activeSelf || Find("HelpScreen").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Restart reloads the scene, so a new SettingsManager instance replaces the old one.
        Run("ui Btn_Settings\nui Btn_Restart\nframes 1");
        Assert.NotSame(settings, Manager<SettingsManager>());
        Assert.False(Find("SettingsScreen").activeSelf);
        // Btn_MainMenu, unlike Btn_MainMenuNoSave, writes the save file.
        Run("ui Btn_Settings\nui Btn_MainMenu\nframes 1");
        Assert.Equal(0, Engine.ActiveSceneIndex);
        Assert.True(File.Exists(SaveFile));

        Run("ui Btn_Credits\nui Btn_Website\nui Btn_Exit");
        Assert.True(Find("CreditsScreen").activeSelf);
        Assert.Contains("OpenURL: https://example.org/midgard", Output.ToString());
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void NewGameFadesOutBeforeLoadingAndFadesIn()
    {
        Run("ui Btn_Play\nui Btn_NewGame\nwait 0.5");
        Assert.True(Get<Animator>("SceneChanger").IsTriggerSet("fadeout"));
        Assert.Equal(0, Engine.ActiveSceneIndex);

        Run("wait 0.6");
        Assert.Equal(1, Engine.ActiveSceneIndex);
        Assert.True(Get<Animator>("SceneChanger").IsTriggerSet("FadeIn"));
    }

    [Fact]
    public void CostLabelsFillAndAnAttackedSettlementAlertsForThreeSeconds()
    {
        Run(NewMatch + "ui Btn_Buildings\nframes 1\nclick left Longhouse");
        // Labels show wood, food and stone for Storage, then the worker's wood cost.
        Assert.Equal(new[] { "100", "0", "50", "50" },
            new[] { Text("Btn_BuildStorage/Wood"), Text("Btn_BuildStorage/Food"), Text("Btn_BuildStorage/Stone"), Text("Btn_TrainWorker/Wood") });
        Assert.False(Find("Btn_BuildStorage/Info").activeSelf);
        Run("hover Btn_BuildStorage");
        Assert.True(Find("Btn_BuildStorage/Info").activeSelf);
        Run("unhover Btn_BuildStorage");
        Assert.False(Find("Btn_BuildStorage/Info").activeSelf);

        GameObject alert = Find("Alert");
        // Waits up to 200 × 60 frames for an attack that leaves the Longhouse at 490 health. The
        // alert must stay up for 178 to 182 frames, which is three seconds at 60 frames a second.
        Until(() => alert.activeSelf, 200 * 60);
        Assert.Equal(490, Health("Longhouse"));
        Assert.InRange(Until(() => !alert.activeSelf, 300), 178, 182);
    }
}

public class IntroMenuTests : GameTest
{
    /// <summary>
    /// Passing true makes GameTest set introShown to false, so the intro plays at start.
    /// </summary>
    public IntroMenuTests() : base(true)
    {
    }

    [Fact]
    public void TheFirstLaunchShowsTheIntroUntilAKeyEndsIt()
    {
        Run("frames 30");
        Assert.True(Find("Img_Video").activeSelf);
        Assert.False(Get<Animator>("SceneChanger").IsTriggerSet("FadeIn"));

        // Any key ends the intro: the image hides, the video pauses and the fade-in trigger is
        // set. Loading scene 0 again must not replay it.
        Run("key space");
        Assert.False(Find("Img_Video").activeSelf);
        Assert.True(Get<Animator>("SceneChanger").IsTriggerSet("FadeIn"));
        Assert.True(Get<UnityEngine.Video.VideoPlayer>("Img_Video").isPaused);

        Run("scene 0\nframes 1");
        Assert.False(Find("Img_Video").activeSelf);
    }
}
