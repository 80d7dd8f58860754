/*
 * Loads the "Home" scene group in single mode, replacing open scenes, and ignores the returned
 * scene name.
 */
using UnityEngine;
using ZSerializer;

public class MainMenu : MonoBehaviour
{
    public void LoadLastSavedScene(){
        string currentScene;
        ZSerialize.LoadSceneGroup("Home", out currentScene,UnityEngine.SceneManagement.LoadSceneMode.Single);
    }
}
