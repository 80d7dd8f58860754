/*
 * Plays indexed clips through two sources: this object's, which restarts on each call, and one
 * under the AudioListener, which ignores requests while busy.
 */
using System.Collections.Generic;
using UnityEngine;
using ZSerializer;

public class SFXManager : PersistentMonoBehaviour
{
    [SerializeField] private List<AudioClip> soundEffects;
    private AudioSource audioSource;
    private AudioSource gameAudioSource;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Needs the AudioListener's object to have a first child carrying an AudioSource.
        gameAudioSource = FindObjectOfType<AudioListener>().transform.GetChild(0).GetComponent<AudioSource>();
    }
    /// <summary>
    /// Repeats Start's lookups after a load.
    /// </summary>
    public override void OnPostLoad()
    {
        audioSource = GetComponent<AudioSource>();
        gameAudioSource = FindObjectOfType<AudioListener>().transform.GetChild(0).GetComponent<AudioSource>();
    }
    public void PlaySoundEffect(int index)
    {
        audioSource.clip = soundEffects[index];
        audioSource.Play();
    }
    public void PlayGameSoundEffect(int index)
    {
        if (!gameAudioSource.isPlaying)
        {
            gameAudioSource.clip = soundEffects[index];
            gameAudioSource.Play();
        }
    }
}
