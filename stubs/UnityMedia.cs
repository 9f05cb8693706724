// Stand-in for the Unity engine (UnityEngine): audio, animator, particles and materials. Nothing is heard or
// drawn; each keeps the state the game sets (clip playing, parameters, particles playing) for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public sealed class AudioClip : Object {
        public float length { get; private set; }

        /// <summary> A clip of lengthSamples samples at the given frequency (blank: nothing is heard here). </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public class AudioSource : Behaviour {
        AudioClip m_clip;
        bool playing;
        float endTime;

        public AudioClip clip { get => m_clip; set { m_clip = value; playing = false; } }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        /// <summary> True from Play until Stop, or until a non-looping clip has run its length. </summary>
        public bool isPlaying => playing && m_clip != null && (loop || Time.time < endTime);

        public void Play() {
            playing = true;
            endTime = Time.time + (m_clip != null ? m_clip.length : 0);
            if (m_clip != null) Engine.playedClips.Add(m_clip);
        }
        public void Stop() { playing = false; }
    }

    public struct AnimatorStateInfo { }

    public sealed class AnimationEvent { }

    public class Animator : Behaviour {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        public static int StringToHash(string name) {
            unchecked {
                int h = (int)2166136261;
                foreach (char ch in name) h = (h ^ ch) * 16777619;
                names[h] = name;
                return h;
            }
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => parameters[id] = true;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => parameters[id] = false;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => parameters[id] = value;
        /// <summary> A bool parameter, or whether a trigger is set (no transition consumes it here). </summary>
        public bool GetBool(string name) => parameters.TryGetValue(StringToHash(name), out var v) && v is bool b && b;
    }

    public abstract class StateMachineBehaviour : ScriptableObject {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class ParticleSystem : Component {
        bool playing;

        public bool isPlaying => playing;
        public MainModule main => new MainModule(this);

        /// <summary> Plays this system and the ones under it, as Unity's Play() does. </summary>
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }

        public struct MainModule {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
        }
        MinMaxGradient startColor = new MinMaxGradient(Color.white);

        public struct MinMaxGradient {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public class Material : Object {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
    }
}
