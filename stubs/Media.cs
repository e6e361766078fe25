// Stand-in for Unity's animation, audio, particle and renderer components.
// This is not the Unity engine: nothing is drawn or heard; the components only keep and advance their state.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;

        internal AnimationState Copy() => (AnimationState)MemberwiseClone();
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public int layer;
        public float speed = 1f;
        public float weight;
        public bool enabled;
        public float time;
        public WrapMode wrapMode;

        internal AnimationState Copy() => (AnimationState)MemberwiseClone();
    }

    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();
        // The default clip, played by itself when the object first runs (Play Automatically).
        public AnimationClip clip;
        public bool playAutomatically = true;
        bool autoPlayed;

        public void AddClip(AnimationClip clip, string name)
        {
            states.RemoveAll(s => s.name == name);
            states.Add(new AnimationState { name = name, clip = clip, wrapMode = clip.wrapMode });
        }

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public bool isPlaying => states.Exists(s => s.enabled);
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

        static void Halt(AnimationState s) { s.enabled = false; s.weight = 0f; s.time = 0f; }

        public bool Play(string name)
        {
            var target = this[name];
            if (target == null) return false;
            foreach (var s in states) if (s != target && s.layer == target.layer) Halt(s);
            target.enabled = true;   // a state already playing keeps its time
            target.weight = 1f;
            return true;
        }

        // No blending over time here: the fade is immediate.
        public void CrossFade(string name, float fadeLength) { Play(name); }

        /// <summary>
        /// fadeLength is ignored: the weight is set at once, and a zero target stops the state at
        /// once, whereas Unity fades the weight over that many seconds.
        /// </summary>
        public void Blend(string name, float targetWeight, float fadeLength)
        {
            var s = this[name];
            if (s == null) return;
            if (targetWeight <= 0f) Halt(s);
            else { s.weight = targetWeight; s.enabled = true; }
        }

        public void Stop(string name) { var s = this[name]; if (s != null) Halt(s); }
        public void Stop() { foreach (var s in states) Halt(s); }

        protected internal override void EngineFrame()
        {
            if (!autoPlayed && playAutomatically && clip != null) Play(clip.name);
            autoPlayed = true;
            foreach (var s in states)
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                bool once = s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default;
                if (once && (s.time >= s.clip.length || s.time < 0f)) Halt(s);
            }
        }

        protected internal override Component CloneComponent()
        {
            var copy = (Animation)base.CloneComponent();
            copy.states = states.ConvertAll(s => s.Copy());
            return copy;
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Only stores the value; no animator state machine reads it, so no transition follows as
        /// it would in Unity.
        /// </summary>
        public void SetBool(string name, bool value) { bools[name] = value; }

        protected internal override Component CloneComponent()
        {
            var copy = (Animator)base.CloneComponent();
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        // Host-side record of every clip played (muted sources still play, silently, as in Unity).
        public List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) played.Add(clip); }

        protected internal override Component CloneComponent()
        {
            var copy = (AudioSource)base.CloneComponent();
            copy.played = new List<AudioClip>();
            return copy;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public float startSize = 1f;
        public bool isPlaying { get; private set; }
        float elapsed;

        public void Play() { isPlaying = true; elapsed = 0f; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Does nothing here, as no particles exist; in Unity it removes every live particle.
        /// </summary>
        public void Clear() { }

        protected internal override void EngineFrame()
        {
            if (!isPlaying) return;
            elapsed += Time.deltaTime;
            if (elapsed >= duration) isPlaying = false;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }
}
