using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public enum SoundType
    {
        BGM,
        SE
    }

    /// <summary>
    /// Plays clips through a pool of AudioSources on child objects. Each play gets an id by which
    /// it can be set up or stopped; a 3D sound follows the transform it was played at.
    /// </summary>
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        public enum Space
        {
            TwoD,
            ThreeD
        }

        private class Channel
        {
            public AudioSource source;
            public SoundType type;
            public Transform target;
            public int id;
        }

        private readonly List<Channel> channelList = new List<Channel>();
        private int nextId;

        public int Play(SoundType type, AudioClip clip, Space space, int loop, float volume)
        {
            return Play(type, clip, null, space, loop, volume);
        }

        /// <summary>
        /// loop 0 plays once; any other value loops until Stop. Returns the play's id, or -1 when
        /// there is no clip.
        /// </summary>
        public int Play(SoundType type, AudioClip clip, Transform target, Space space, int loop, float volume)
        {
            if (clip == null) { return -1; }

            var channel = channelList.Find(n => !n.source.isPlaying);
            if (channel == null)
            {
                var obj = new GameObject("Sound");
                obj.transform.SetParent(transform, false);
                channel = new Channel { source = obj.AddComponent<AudioSource>() };
                channel.source.playOnAwake = false;
                channelList.Add(channel);
            }

            channel.id = nextId++;
            channel.type = type;
            channel.target = target;

            var source = channel.source;
            source.transform.position = target != null ? target.position : transform.position;
            source.clip = clip;
            source.volume = volume;
            source.loop = loop != 0;
            source.spatialBlend = space == Space.ThreeD ? 1f : 0f;
            source.Play();

            return channel.id;
        }

        /// <summary>
        /// rolloff is an AudioRolloffMode (0 logarithmic, 1 linear).
        /// </summary>
        public void SetUpThreeDSound(int id, int rolloff, float minDistance, float maxDistance)
        {
            var channel = channelList.Find(n => n.id == id && n.source.isPlaying);
            if (channel == null) { return; }

            channel.source.spatialBlend = 1f;
            channel.source.rolloffMode = (AudioRolloffMode)rolloff;
            channel.source.minDistance = minDistance;
            channel.source.maxDistance = maxDistance;
        }

        /// <summary>
        /// Stops the plays of that clip; a negative id stops every play of it.
        /// </summary>
        public void Stop(SoundType type, string clipName, int id)
        {
            foreach (var channel in channelList)
            {
                var source = channel.source;
                if (!source.isPlaying || channel.type != type || source.clip.name != clipName) { continue; }
                if (0 <= id && channel.id != id) { continue; }
                source.Stop();
            }
        }

        private void LateUpdate()
        {
            foreach (var channel in channelList)
            {
                if (channel.target != null && channel.source.isPlaying)
                {
                    channel.source.transform.position = channel.target.position;
                }
            }
        }
    }
}
