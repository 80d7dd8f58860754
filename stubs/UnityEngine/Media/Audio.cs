// Stand-in for UnityEngine.AudioClip, AudioSource, AudioListener and UnityEngine.Audio.AudioMixer
// (Unity engine): nothing is heard; a source "plays" its clip for the clip's length in game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A sound asset: only its name and length. The host creates clips and registers them as assets.
    public sealed class AudioClip : Object
    {
        public float length;

        public AudioClip()
        {
        }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;

        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private bool awoken;
        [NonSerialized] private float playTime;

        // Playing and not paused, as in the engine.
        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        // Seconds into the clip.
        public float time
        {
            get { return playTime; }
            set { playTime = Math.Max(0f, value); }
        }

        public void Play()
        {
            awoken = true;
            paused = false;
            playTime = 0f;
            playing = clip != null;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            playTime = 0f;
        }

        public void Pause()
        {
            paused = playing;
        }

        // Called by the loop after the coroutines: sources that just entered the scene start when
        // they play on awake; playing ones advance and stop (or wrap when looping) at the clip's end.
        internal static void StepAll(float dt)
        {
            foreach (AudioSource source in Engine.ActiveComponents<AudioSource>())
            {
                if (!source.enabled)
                {
                    continue;
                }
                if (!source.awoken)
                {
                    source.awoken = true;
                    if (source.playOnAwake && source.clip != null)
                    {
                        source.Play();
                    }
                    continue;
                }
                source.Advance(dt);
            }
        }

        private void Advance(float dt)
        {
            if (!isPlaying)
            {
                return;
            }
            if (clip == null)
            {
                Stop();
                return;
            }
            playTime += dt;
            if (playTime < clip.length)
            {
                return;
            }
            if (loop && clip.length > 0f)
            {
                playTime %= clip.length;
            }
            else
            {
                Stop();
            }
        }
    }

    public class AudioListener : Behaviour
    {
    }
}

namespace UnityEngine.Audio
{
    // A mixer asset: its exposed parameters and their current values.
    public class AudioMixer : Object
    {
        private Dictionary<string, float> exposed = new Dictionary<string, float>();

        // Host: a mixer with the named exposed parameters, each starting at 0.
        public AudioMixer(string name, params string[] exposedParameters)
        {
            this.name = name;
            foreach (string parameter in exposedParameters)
            {
                exposed[parameter] = 0f;
            }
        }

        // False (and nothing set) when the mixer exposes no parameter of that name.
        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name))
            {
                return false;
            }
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return exposed.TryGetValue(name, out value);
        }
    }
}
