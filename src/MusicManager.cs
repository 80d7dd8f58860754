/*
 * Plays background music on the object's AudioSource from two clip lists: regular tracks by
 * default and action tracks after PlayActionMusic. A new random clip is picked only when the
 * current clip is not already in the wanted list. Update restarts regular music whenever playback
 * stops. StopActionMusic clears the flag and waits five seconds; it switches back only if no
 * PlayActionMusic call set the flag again meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using ZSerializer;
using UnityEngine;

public class MusicManager : PersistentMonoBehaviour
{
    /// <summary>
    /// Both lists need at least one clip, since an empty list would make index 0 out of range.
    /// </summary>
    [SerializeField] private List<AudioClip> music;
    [SerializeField] private List<AudioClip> actionMusic;

    private AudioSource musicSource;
    bool actionMusicPlaying;
    // Start is called before the first frame update
    void Start()
    {
        musicSource = GetComponent<AudioSource>();
        PlayRegularMusic();
    }

    public override void OnPostLoad()
    {
        musicSource = GetComponent<AudioSource>();
        PlayRegularMusic();
    }
    // Update is called once per frame
    void Update()
    {
        if(!musicSource.isPlaying)
        {
            PlayRegularMusic();
        }
    }

    public void PlayActionMusic()
    {
        actionMusicPlaying = true;
        if(musicSource != null)
        {
            // The current track is kept if it already belongs to the action list. A null clip at
            // start is not in the list, so the first call picks one.
            if(!(actionMusic.Contains(musicSource.clip)))
            {
                musicSource.clip = actionMusic[Random.Range(0, actionMusic.Count)];
            }

            if(!musicSource.isPlaying)
            {
                musicSource.Play();
            }
        }
    }

    public void PlayRegularMusic()
    {
        if (musicSource != null)
        {
            if (!(music.Contains(musicSource.clip)))
            {
                musicSource.clip = music[Random.Range(0, music.Count)];
            }

            if (!musicSource.isPlaying)
            {
                musicSource.Play();
            }
        }
    }

    public void StopActionMusic()
    {
        actionMusicPlaying = false;
        StartCoroutine(CheckIfActionMusicShouldContinuePlaying());
    }

    private IEnumerator CheckIfActionMusicShouldContinuePlaying()
    {
        // A PlayActionMusic call within these five seconds keeps the action music.
        yield return new WaitForSeconds(5);
        if(!actionMusicPlaying)
        {
            PlayRegularMusic();
        }
    }
}
