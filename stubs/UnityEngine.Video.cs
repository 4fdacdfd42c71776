// Stand-in for Unity's video playback (UnityEngine.Video: VideoClip, VideoPlayer), written for this build.
// Nothing is decoded or shown: a clip is its name, length and frame size; a player prepares its clip at once
// (its texture is a blank texture of the clip's size) and plays it through on game time (Time.time), so
// isPlaying turns false once the clip's length has passed.
using System;

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        private double lengthValue;
        private uint widthValue;
        private uint heightValue;

        private VideoClip()
        {
        }

        // Host entry: a video asset (Unity imports these; the host builds them).
        public VideoClip(string name, double length, uint width, uint height)
        {
            this.name = name;
            lengthValue = length;
            widthValue = width;
            heightValue = height;
        }

        public double length => lengthValue;
        public uint width => widthValue;
        public uint height => heightValue;
    }

    public sealed class VideoPlayer : Behaviour
    {
        private VideoClip clipValue;

        [NonSerialized] private Texture textureValue;
        [NonSerialized] private bool playing;
        [NonSerialized] private float startTime;

        public VideoClip clip
        {
            get => clipValue;
            set
            {
                if (clipValue == value) return;
                Stop();
                textureValue = null;
                clipValue = value;
            }
        }

        public bool isPrepared => textureValue != null;

        public Texture texture => textureValue;

        public bool isPlaying
        {
            get
            {
                if (playing && Time.time - startTime >= clipValue.length) playing = false;
                return playing;
            }
        }

        public void Prepare()
        {
            if (clipValue == null || textureValue != null) return;
            textureValue = new Texture2D((int)clipValue.width, (int)clipValue.height);
        }

        public void Play()
        {
            if (isPlaying) return;
            Prepare();
            if (!isPrepared) return;
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
