/*
 * Ends the game on loss or victory: both paths delete the save, freeze time by setting timeScale
 * to 0 and show the end screen with a matching title and message.
 */
using UnityEngine;
using TMPro;
using ZSerializer;

public class EndGame : PersistentMonoBehaviour
{
    [SerializeField] private GameObject endGameScreen;
    [SerializeField] private TMP_Text titleText;
    [SerializeField] private TMP_Text descriptionText;
    private SettingsManager settingsManager;

    private void Start()
    {
        settingsManager = FindObjectOfType<SettingsManager>();
    }

    public void LoseGame()
    {
        DeleteSaveFiles();
        Time.timeScale = 0;
        titleText.color = Color.red;
        titleText.text = "You lost";
        descriptionText.text = "The enemies have destroyed your longhouse and you had to retreat.";
        endGameScreen.SetActive(true);
    }

    public void WinGame()
    {
        DeleteSaveFiles();
        Time.timeScale = 0;
        titleText.color = Color.green;
        titleText.text = "Victory";
        descriptionText.text = "You've succesfully conquered Midgard!";
        endGameScreen.SetActive(true);
    }

    private void DeleteSaveFiles()
    {
        if(settingsManager == null)
        {
            // Looked up again if Start has not run or found nothing, so deletion does not depend
            // on Start's timing.
            settingsManager = FindObjectOfType<SettingsManager>();
        }
        settingsManager.DeleteSaveFile();
    }
}
