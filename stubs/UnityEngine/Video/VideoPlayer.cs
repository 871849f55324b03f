// Stand-in for UnityEngine.Video: a VideoPlayer "plays" its clip for the clip's length over the host's frames, then raises loopPointReached.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        double time;

        public VideoClip clip { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Preparation finishes at once here, unlike Unity, where it runs asynchronously and raises
        /// prepareCompleted when done.
        /// </summary>
        public void Prepare() => isPrepared = clip != null;

        public void Play()
        {
            if (clip == null || isPlaying) return;
            isPrepared = true;
            isPlaying = true;
            time = 0;
            Host.Ticked += Tick;
        }

        public void Stop()
        {
            if (isPlaying) Host.Ticked -= Tick;
            isPlaying = false;
        }

        void Tick()
        {
            if (this == null) { Host.Ticked -= Tick; return; }
            time += Time.deltaTime;
            if (time < clip.length) return;
            Stop();
            loopPointReached?.Invoke(this);
        }
    }
}
