using UnityEngine;
using UnityEngine.Video;
using UnityEngine.InputSystem;
using ZSerializer;

/// <summary>
/// Plays the intro video and skips it on any key or mouse press, then fades into the game.
/// </summary>
public class VideoController : PersistentMonoBehaviour
{
    // The game object for the video screen
    [SerializeField] private GameObject videoImage;
    // The animator component to add fade to the transition to the game when the video stops
    [SerializeField] private Animator animator;
    // The video player componentthat plays the video 
    [SerializeField] private VideoPlayer videoPlayer;
    // A reference to the input system's keyboard
    private Keyboard keyboard;
    // A reference to the input system's mouse
    private Mouse mouse;
    // A boolean to check if it is the first launch of game
    private bool firstLaunchOfSession;
    // Set once the intro has been shown in this session
    private static bool introShown;

    /// <summary>
    /// The flag is set only on the session's first Start, so after a load EndVideo always runs and
    /// the video is skipped.
    /// </summary>
    public override void OnPostLoad()
    {
        // Checks to see if it is the first launch of the level.
        if (!firstLaunchOfSession)
        {
            // If not calls the end video method
            EndVideo();
        }
        // Sets the keyboard to current input detected through the input system
        keyboard = Keyboard.current;
        // Sets the mouse to current input detected through the input system
        mouse = Mouse.current;
    }
    // Start is called before the first frame update
    void Start()
    {
        firstLaunchOfSession = !introShown;
        introShown = true;
        // Checks to see if it is the first launch of the level.
        if(!firstLaunchOfSession)
        {
            // If not calls the end video method
            EndVideo();
        }
        // Sets the keyboard to current input detected through the input system
        keyboard = Keyboard.current;
        // Sets the mouse to current input detected through the input system
        mouse = Mouse.current;
    }

    // Update is called once per fram
    private void Update()
    {
        // Checks to see if the game object is active and being shown
        if(videoImage.activeSelf)
        {
            // Checks to see if either mouse click or keyboard input has been detected this frame
            if(keyboard.anyKey.wasPressedThisFrame || mouse.press.wasPressedThisFrame)
            {
                // If so call the EndVideo method
                EndVideo();
            }
        }
    }

    // A method that removes the video from the screen and returns the game to normal
    private void EndVideo()
    {
        // Returns game back set time scale
        Time.timeScale = 1;
        // Deactivates the video game object
        videoImage.SetActive(false);
        // Sets the fade out animator to trigger fading out once the video is stopped
        animator.SetTrigger("FadeIn");
        // Pauses the video so that it does not repeat
        videoPlayer.Pause();
    }
}
