/*
 * Plays fade-out and fade-in through an Animator's triggers; after a fade-out started by
 * FadeToLevel, OnFadeComplete loads the stored build index.
 */
using UnityEngine;
using ZSerializer;

public class SceneChanger : PersistentMonoBehaviour
{
    [SerializeField] private Animator animator;
    private int levelToLoad;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public override void OnPostLoad()
    {
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (animator.GetBool("fadeout")) 
        {
            Debug.Log("Fadeout: " + animator.GetBool("fadeout"));
        }
    }

    public void FadeToLevel(int levelIndex) 
    {
        // Loaded by OnFadeComplete once the fade-out has finished.
        levelToLoad = levelIndex;
        FadeOut();
    }

    public void FadeIn() 
    {
        // Clearing a still-pending fadeout trigger keeps it from firing again after the fade-in
        // starts.
        animator.ResetTrigger("fadeout");
        animator.SetTrigger("FadeIn");
        Debug.Log("Fade in animation");
    }
    public void OnFadeComplete()
    {
        Debug.Log("Fade  out complete, loading scene");
        // levelToLoad is 0 unless FadeToLevel has set it.
        UnityEngine.SceneManagement.SceneManager.LoadScene(levelToLoad);
    }

    public void FadeOut() 
    {
        animator.SetTrigger("fadeout");
        Debug.Log("fade out animation");
    }
}
