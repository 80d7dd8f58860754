/*
 * Wraps scene saving and loading in a loading screen. Before either one, the screen shows
 * "Saving..." or "Loading...", the scene fades out and time stops. Afterwards the screen hides,
 * the scene fades in and time runs at normal speed. Start hides the screen and then awaits a scene
 * load, and SaveGame starts a save. Each hook finds the screen by its object name if no reference
 * was set, and the scene changer is looked up lazily.
 */
using UnityEngine;
using System;
using ZSerializer;
using TMPro;

public class SaveManager : PersistentMonoBehaviour, IZSerializable
{
    [SerializeField] private GameObject loadingScreen;
    private SceneChanger sceneChanger;
    private bool iswaiting;
    // Start is called before the first frame update
    private async void Start()
    {
        if (loadingScreen == null)
        {
            loadingScreen = GameObject.Find("Img_LoadingScreen");
            if (loadingScreen == null)
            {
                Debug.LogError("no object found with name Img_LoadingScreen");
            }
        }
        DisableLoadingScreen();
        await ZSerializer.ZSerialize.LoadScene();
    }
    public override void OnPreLoad()
    {
        Debug.Log("preload function");
        if (loadingScreen == null)
        {
            loadingScreen = GameObject.Find("Img_LoadingScreen");
            if (loadingScreen == null)
            {
                Debug.LogError("no object found with name Img_LoadingScreen");
            }
        }
        loadingScreen.GetComponentInChildren<TMP_Text>().text = "Loading...";
        EnableLoadingScreen();
    }

    public override void OnPostLoad()
    {
        Debug.Log("Post load function");
        if (loadingScreen == null)
        {
            loadingScreen = GameObject.Find("Img_LoadingScreen");
            if (loadingScreen == null)
            {
                Debug.LogError("no object found with name Img_LoadingScreen");
            }
        }
        DisableLoadingScreen();
        sceneChanger = FindObjectOfType<SceneChanger>();
    }

    private void DisableLoadingScreen() 
    {
        Debug.Log("Loading screen active false");
        loadingScreen.SetActive(false);
        // Looked up here because Start can reach this before OnPostLoad has set the reference.
        if (sceneChanger == null) 
        {
            sceneChanger = FindObjectOfType<SceneChanger>();
        }
        sceneChanger.FadeIn();
        Time.timeScale = 1f;
    }

    private void EnableLoadingScreen() 
    { 
        Debug.Log("loading screen enabled");
        loadingScreen.SetActive(true);
        // Uses sceneChanger without looking it up, so DisableLoadingScreen or OnPostLoad must
        // already have found it.
        sceneChanger.FadeOut();
        // A time scale of 0 halts time-scaled updates, and SelectionManager.Update ignores
        // selection input while it is 0.
        Time.timeScale = 0f;
    }

    public async void SaveGame() 
    {
        await ZSerializer.ZSerialize.SaveScene();
        Debug.Log("Scene Saved");
    }

    public override void OnPreSave()
    {
        Debug.Log("Presave function");
        if (loadingScreen == null)
        {
            loadingScreen = GameObject.Find("Img_LoadingScreen");
            if (loadingScreen == null)
            {
                Debug.LogError("no object found with name Img_LoadingScreen");
            }
        }
        loadingScreen.GetComponentInChildren<TMP_Text>().text = "Saving...";
        EnableLoadingScreen();
    }

    public override void OnPostSave()
    {
        Debug.Log("Post save function");
        DisableLoadingScreen();
    }
}
