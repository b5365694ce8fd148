// Stand-in for Unity's legacy Animation and AnimationClip: clips are kept by name and "play" for their length in game time; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Length in seconds. Unity's is read-only; here a test or the game sets it.</summary>
        public float length { get; set; }
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        private string playingName;
        private float playEndTime;

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip { get; set; }

        public bool playAutomatically { get; set; } = true;

        private void Start()
        {
            if (playAutomatically && clip != null)
                Play();
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            clips[newName] = clip;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationClip found;
            return clips.TryGetValue(name, out found) ? found : null;
        }

        /// <summary>Plays the default clip under its name; false when there is none.</summary>
        public bool Play()
        {
            if (clip == null)
                return false;
            playingName = clip.name;
            playEndTime = Time.time + clip.length;
            return true;
        }

        /// <summary>Starts the named clip from Time.time; false when no clip has that name.</summary>
        public bool Play(string animation)
        {
            var named = GetClip(animation);
            if (named == null)
                return false;
            playingName = animation;
            playEndTime = Time.time + named.length;
            return true;
        }

        /// <summary>True from Play until the clip's length has passed in game time.</summary>
        public bool IsPlaying(string name)
        {
            return playingName == name && Time.time < playEndTime;
        }
    }
}
