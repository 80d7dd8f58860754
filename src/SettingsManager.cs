using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Audio;
using ZSerializer;

/// <summary>
/// Menu controller for audio, quality, resolution, fullscreen, screen toggling, scene loading and
/// save-file deletion. It derives from PersistentMonoBehaviour, so ZSerializer calls OnPostLoad and
/// OnPostSave on it, and Start and OnPostLoad repeat the same setup.
/// </summary>
public class SettingsManager : PersistentMonoBehaviour
{
    /// <summary>
    /// Fetched from this same GameObject, so a SaveManager must sit beside this component or
    /// ReturnToMainMenu will throw.
    /// </summary>
    private SaveManager saveManager;
    // The AudioMixer object relating to SFX
    [SerializeField] private AudioMixer sFXAudioMixer;
    // The AudioMixer object relating to music
    [SerializeField] private AudioMixer musicAudioMixer;
    // The game object for the Settings screen UI
    [SerializeField] private GameObject settingsScreen;
    // The game object for the Credits screen UI
    [SerializeField] private GameObject creditsScreen;
    // The game object for the Keybinds screen UI
    [SerializeField] private GameObject keybindsScreen;
    // The game object for the Help screen UI
    [SerializeField] private GameObject helpScreen;
    // The game object for the Play screen UI
    [SerializeField] private GameObject playScreen;
    // The game object for the resolution dropdown menu
    [SerializeField] private TMP_Dropdown resolutionDropdown;
    // The game object for the quality dropdown menu
    [SerializeField] private TMP_Dropdown qualityDropdown;
    // The game object for the windowed/fullscreen toggle
    [SerializeField] private Toggle fullScreenToggle;
    // The game object for the volume slider
    [SerializeField] private Slider volumeSlider;
    // The game object for the warning object for deletion of save files
    [SerializeField] private GameObject warningObject;
    // An array of resolutions.
    private Resolution[] resolutions;
    // A boolean value corresponding to whether the game should go to the main menu or not
    private bool goToMainMenu;

    // Start is called before the first frame update
    void Start()
    {
        // The warning starts hidden so save deletion always needs ShowWarning first.
        if(warningObject != null)
        {
            // Sets the game object to off by default
            warningObject.SetActive(false);
        }
        // Sets goToMainMenu to false by default
        goToMainMenu = false;
        // Gets the SaveManager component
        saveManager = GetComponent<SaveManager>();
        // Sets the volume of the music to -20 by default
        SetMusicVolume(-20);
        // Sets the value of the volumeSlider to -20
        volumeSlider.value = -20;
        // The toggle is synced from the live screen state rather than from a stored value, so it
        // reflects the display mode at startup.
        if(fullScreenToggle != null)
        {
            // Sets the fullscreen toggle to the current state of fullscreen. Windowed or full screen
            fullScreenToggle.isOn = Screen.fullScreen;
        }
        // The dropdown index maps straight to a quality level index, so dropdown entries must
        // follow the order of the project's quality levels.
        if(qualityDropdown != null)
        {
            // Sets the value of quality dropdown menu to the current quality settings
            qualityDropdown.value = QualitySettings.GetQualityLevel();
        }
        // Sets the array of resolutions to every resolution the game supports
        resolutions = Screen.resolutions;
        // Dropdown entries are built in the same order as Screen.resolutions, so a dropdown index
        // is also an index into the resolutions array used by SetResolution.
        if (resolutionDropdown != null)
        {
            // Clears the resolution dropdown options
            resolutionDropdown.ClearOptions();
            // Creates a new list of resolution options
            List<string> options = new List<string>();
            // Creates a current resolution index variable and sets to 0
            int currentResolutionIndex = 0;
            // Iterates through each index of the resolutions array
            for (int i = 0; i < resolutions.Length; i++)
            {
                // Creates a string containing the width por pixels and height of pixels for resolution at that index as well as the refresh rate
                string option = resolutions[i].width + "x" + resolutions[i].height + "  " + resolutions[i].refreshRateRatio + "hz";
                // Adds the string as an element of the options list
                options.Add(option);
                // Checks to see if the width of the current resolution of the game is equal to the width of the current resolution for this game window
                if (resolutions[i].width == Screen.currentResolution.width)
                {
                    // Checks to see if the height of the current resolution of the game is equal to the height of the current resolution for this game window
                    if (resolutions[i].height == Screen.currentResolution.height)
                    {
                        // Checks to see if the refresh rate of the current resolution of the game is equal to the refresh rate of the current resolution for this game window
                        if(resolutions[i].refreshRateRatio.ToString() == Screen.currentResolution.refreshRateRatio.ToString())
                        {
                            // If all of the above are true then sets the currentResolutionIndex to the current index of the resolution array
                            currentResolutionIndex = i;
                        }
                    }
                }
            }
            // Adds the options to the resolution dropdown options
            resolutionDropdown.AddOptions(options);
            // Sets the value of the resolution dropdown options to the value of the current resolution index
            resolutionDropdown.value = currentResolutionIndex;
            // Refreshes the visual interface for the drop down menu
            resolutionDropdown.RefreshShownValue();
        }
    }

    /// <summary>
    /// Runs after a save is loaded and redoes the Start setup, because loaded field values and UI
    /// state need resyncing with the current display and mixer. The music volume is reset to -20
    /// here, so the slider value is not carried across a load.
    /// </summary>
    public override void OnPostLoad()
    {
        // Loading must not leave the delete-saves warning open.
        if (warningObject != null)
        {
            // Sets the game object to off by default
            warningObject.SetActive(false);
        }
        // Sets goToMainMenu to false by default
        goToMainMenu = false;
        // Gets the SaveManager component
        saveManager = GetComponent<SaveManager>();
        // Sets the volume of the music to -20 by default
        SetMusicVolume(-20);
        // Unlike Start, this checks the slider for null, so a scene without a volume slider can
        // still load.
        if (volumeSlider != null)
        {
            // Sets the value of the volumeSlider to -20
            volumeSlider.value = -20;
        }
        // Screen state lives outside the save, so the toggle is re-read from the display.
        if (fullScreenToggle != null)
        {
            // Sets the fullscreen toggle to the current state of fullscreen. Windowed or full screen
            fullScreenToggle.isOn = Screen.fullScreen;
        }
        // Quality is read back from the engine because it is not part of the saved component
        // state.
        if (qualityDropdown != null)
        {
            // Sets the value of quality dropdown menu to the current quality settings
            qualityDropdown.value = QualitySettings.GetQualityLevel();
        }
        // Sets the array of resolutions to every resolution the game supports
        resolutions = Screen.resolutions;
        // The array is refreshed after a load because the supported resolutions depend on the
        // current display, not on saved data.
        if (resolutionDropdown != null)
        {
            // Clears the resolution dropdown options
            resolutionDropdown.ClearOptions();
            // Creates a new list of resolution options
            List<string> options = new List<string>();
            // Creates a current resolution index variable and sets to 0
            int currentResolutionIndex = 0;
            // Iterates through each index of the resolutions array
            for (int i = 0; i < resolutions.Length; i++)
            {
                // Creates a string containing the width por pixels and height of pixels for resolution at that index as well as the refresh rate
                string option = resolutions[i].width + "x" + resolutions[i].height + "  " + resolutions[i].refreshRateRatio + "hz";
                // Adds the string as an element of the options list
                options.Add(option);
                // Checks to see if the width of the current resolution of the game is equal to the width of the current resolution for this game window
                if (resolutions[i].width == Screen.currentResolution.width)
                {
                    // Checks to see if the height of the current resolution of the game is equal to the height of the current resolution for this game window
                    if (resolutions[i].height == Screen.currentResolution.height)
                    {
                        // Checks to see if the refresh rate of the current resolution of the game is equal to the refresh rate of the current resolution for this game window
                        if (resolutions[i].refreshRateRatio.ToString() == Screen.currentResolution.refreshRateRatio.ToString())
                        {
                            // If all of the above are true then sets the currentResolutionIndex to the current index of the resolution array
                            currentResolutionIndex = i;
                        }
                    }
                }
            }
            // Adds the options to the resolution dropdown options
            resolutionDropdown.AddOptions(options);
            // Sets the value of the resolution dropdown options to the value of the current resolution index
            resolutionDropdown.value = currentResolutionIndex;
            // Refreshes the visual interface for the drop down menu
            resolutionDropdown.RefreshShownValue();
        }
    }
    // Hides or shows the Settings screen
    public void HideShowSettingsScreen()
    {
        // Checks to see if the Settings screen is not visible
        if (!settingsScreen.activeSelf)
        {
            // If not visibile checks to see if the Settings screen game object is null
            if(settingsScreen != null)
            {
                // Turns the Settings screen game object on
                settingsScreen.SetActive(true);
            }
            // Pauses the game
            PauseGame();
        }
        // If the Settings screen is visible
        else
        {
            // Turns off the Settings screen game object
            settingsScreen.SetActive(false);
            // Resumes the game
            ResumeGame();
        }
    }
    // Hides or shows the Credits screen
    public void HideShowCreditsScreen()
    {
        // Checks to see if the Credits screen is not visible
        if (!creditsScreen.activeSelf)
        {
            // If not visibile checks to see if the Credits screen game object is null
            if (creditsScreen != null)
            {
                // Turns the Credits screen game object on
                creditsScreen.SetActive(true);
            }
        }
        // If the Credits screen is visible
        else
        {
            // Turns off the Credits screen game object
            creditsScreen.SetActive(false);
        }
    }
    // Hides or shows the Play screen
    public void HideShowPlayScreen()
    {
        // Checks to see if the Play screen is not visible
        if (!playScreen.activeSelf)
        {
            // If not visibile checks to see if the Play screen game object is null
            if (playScreen != null)
            {
                // Turns the Play screen game object on
                playScreen.SetActive(true);
            }
        }
        // If the Play screen is visible
        else
        {
            // Turns off the Play screen game object
            playScreen.SetActive(false);
        }
    }
    // Hides or shows the Keybinds screen
    public void HideShowKeybindScreen()
    {
        // Checks to see if the Keybinds screen is not visible
        if (!keybindsScreen.activeSelf)
        {
            // If not visibile checks to see if the Keybinds screen game object is null
            if (keybindsScreen != null)
            {
                // Turns the Keybinds screen game object on
                keybindsScreen.SetActive(true);
            }
        }
        // If the Keybinds screen is visible
        else
        {
            // Turns off the Keybinds screen game object
            keybindsScreen.SetActive(false);
        }
    }
    // Hides or shows the Help screen
    public void HideShowHelpScreen()
    {
        // Checks to see if the Help screen is not visible
        if (!helpScreen.activeSelf)
        {
            // If not visibile checks to see if the Help screen game object is null
            if (helpScreen != null)
            {
                // Turns the Help screen game object on
                helpScreen.SetActive(true);
            }
        }
        // If the Help screen is visible
        else
        {
            // Turns off the Help screen game object
            helpScreen.SetActive(false);
        }
    }
    // Sets the game to and paused state through the use of Time.timeScale
    private void PauseGame()
    {
        // Sets the time scale to zero 
        Time.timeScale = 0;
    }
    // Sets the game back to normal through the use of Time.timeScale
    private void ResumeGame()
    {
        // Sets the time scale back to normal
        Time.timeScale = 1;
    }
    // Sets the music audio's volume
    public void SetMusicVolume(float volume)
    {
        // Finds the exposed music volume value in the Music audio mixer and sets it to the volume passed in
        musicAudioMixer.SetFloat("Volume", volume);
    }
    // Sets the SFX audio's volume
    public void SetSFXVolume(float volume)
    {
        // Finds the exposed SFX volume value in the SFX audio mixer and sets it to the volume passed in
        sFXAudioMixer.SetFloat("Volume", volume);
    }
    // Sets the quality of the game based on the index set in the quality dropdown menu
    public void SetQuality(int qualityIndex)
    {
        // Sets the quailty level with the current index
        QualitySettings.SetQualityLevel(qualityIndex);
    }
    // Sets the game window to full screen or windowed based on the fullscreen / windowed toggle
    public void SetFullScreen(bool isFullScreen)
    {
        // Sets the full screen option to on
        Screen.fullScreen = isFullScreen;
    }
    // Sets the resolution of the game to the one clicked in the drop down menu
    public void SetResolution(int resolutionIndex)
    {
        // Creates a variables that gets the height and width of the element indicated by the passed in index
        Resolution resolution = resolutions[resolutionIndex];
        // Sets the resolution to the height and width as well as maintaining if the game should be windowed or full screen.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }
    // Quits the game
    public void ExitGame()
    {
        // Exits the game
        Application.Quit();
    }
    // Restarts the current scene
    public void Restart()
    {
        // Loads the scene of the current active scene with the Scene manager.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    // Resumes the game by turning off visibility of all game objects and resuming the game state
    public void Return()
    {
        // Every screen is checked for null because menus in different scenes assign only some of
        // these screens.
        if (settingsScreen != null)
        {
            settingsScreen.SetActive(false);
        }
        if (creditsScreen != null)
        {
            creditsScreen.SetActive(false);
        }
        if (keybindsScreen != null)
        {
            keybindsScreen.SetActive(false);
        }
        if (helpScreen != null)
        {
            helpScreen.SetActive(false);
        }
        if (playScreen != null)
        {
            playScreen.SetActive(false);
        }
        ResumeGame();
    }
    //Loads a level based on the scene ID passed in. The scene IDs are stored in the Unity build index
    public void LoadScene(int sceneID)
    {
        // sceneID is a build index, so it depends on the scene order in build settings.
        SceneManager.LoadScene(sceneID);
    }
    // Saves the game then returns to the main menu
    public void ReturnToMainMenu()
    {
        // Calls SaveGame method in Save Manager
        saveManager.SaveGame();
        // Loads the level with the Build index ID 0, which in this case is the main menu
        SceneManager.LoadScene(0);
    }
    // Returns to the main menu, does not save the game
    public void ReturnToMainMenuWithoutSaving()
    {
        // Loads the level with the Build index ID 0, which in this case is the main menu
        SceneManager.LoadScene(0);
    }
    /// <summary>
    /// Loads the main menu after a save only when goToMainMenu is set. Every path shown here sets
    /// it to false, so this branch stays inactive unless something else sets the flag.
    /// </summary>
    public override void OnPostSave()
    {
        if (goToMainMenu)
        {
            // Loads the level with the Build index ID 0, which in this case is the main menu
            SceneManager.LoadScene(0);
        }
    }

    /// <summary>
    /// Forwards the string unchanged to Application.OpenURL, so the URL comes from whatever the
    /// caller, such as a UI button event, passes in.
    /// </summary>
    public void OpenURL(string url)
    {
        // Uses Unity method to open a URL handed in through a string
        Application.OpenURL(url);
    }
    // Deletes all save files
    public void DeleteAllSaveFiles()
    {
        // Uses method from ZSerializer to delete all save files
        ZSerialize.DeleteAllSaveFiles();
        // Debug line for when debugging the script in the Editor
        Debug.Log("Save files deleted");
        // Hides the warning after deletion so a second click cannot trigger it again.
        if (warningObject != null)
        {
            // Turns the warning game object off to avoid accidental saves being deleted
            warningObject.SetActive(false);
        }
    }
    // Deletes the curront save file
    public void DeleteSaveFile()
    {
        // Uses method from ZSerializer to delete the current save file based on the current scene index
        ZSerialize.DeleteSaveFile(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        // Debug line for when debugging the script in the Editor
        Debug.Log("Save file deleted");
    }
    // Shows the warning object
    public void ShowWarning()
    {
        // Turns the game object on
        warningObject.SetActive(true);
    }
    // Hides the warning object
    public void CancelDeletionOfSaveFiles()
    {
        // Turns the game object off
        warningObject.SetActive(false);
    }
}
