// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine): nothing is shown; it keeps whether
// it is playing or paused.
using System;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url;
        public bool playOnAwake = true;

        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private bool controlled;

        // Until a script plays, pauses or stops it, a player that plays on awake is playing while
        // it is active and enabled.
        public bool isPlaying
        {
            get { return controlled ? playing && !paused : playOnAwake && isActiveAndEnabled; }
        }

        public bool isPaused
        {
            get { return paused; }
        }

        public void Play()
        {
            controlled = true;
            playing = true;
            paused = false;
        }

        public void Pause()
        {
            controlled = true;
            paused = true;
        }

        public void Stop()
        {
            controlled = true;
            playing = false;
            paused = false;
        }
    }
}
