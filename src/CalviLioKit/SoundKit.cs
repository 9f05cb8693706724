// The maker's kit (CalviLioKit), written for this project from its callers.
using System.Collections.Generic;
using UnityEngine;

namespace CalviLioKit {

    /// <summary>
    /// Plays clips through AudioSources added to one GameObject: one fixed source each for music
    /// and voice, and a pool for effects that grows on demand.
    /// </summary>
    public class SoundKit {

        private GameObject channelsObject;
        private List<AudioSource> sfxSources = new List<AudioSource>();
        private AudioSource musicSource;
        private AudioSource voiceSource;

        public SoundKit(GameObject channelsObject) {
            this.channelsObject = channelsObject;
            musicSource = CreateEmptyChannel();
            voiceSource = CreateEmptyChannel();
        }

        public AudioSource PlayClip(AudioClip clip) {
            return PlayClip(clip, SoundKitChannel.SFX_CHANNEL);
        }

        public AudioSource PlayClip(AudioClip clip, SoundKitChannel channel) {
            if (clip == null) {
                return null;
            }

            switch (channel) {
                case SoundKitChannel.MUSIC_CHANNEL:
                    // Music and voice each have a single source, so a new clip there cuts off the
                    // one playing.
                    return PlayClip(clip, musicSource);
                case SoundKitChannel.VOICE_CHANNEL:
                    return PlayClip(clip, voiceSource);
                default:
                    // SFX_CHANNEL and any other value land here.
                    return PlayClip(clip, GetFreeSfxSource());
            }
        }

        /// <summary>
        /// A null clip returns null before the source is touched; otherwise the given source, which
        /// must not be null, switches to the clip and starts it.
        /// </summary>
        public AudioSource PlayClip(AudioClip clip, AudioSource source) {
            if (clip == null) {
                return null;
            }

            source.clip = clip;
            source.Play();
            return source;
        }

        public AudioSource CreateEmptyChannel() {
            return channelsObject.AddComponent<AudioSource>();
        }

        private AudioSource GetFreeSfxSource() {
            // The first idle source is reused; only when all are busy is one added, so the pool
            // never shrinks.
            AudioSource source = sfxSources.Find(s => !s.isPlaying);

            if (source == null) {
                source = CreateEmptyChannel();
                sfxSources.Add(source);
            }

            // A pooled source may still carry what its last caller set on it.
            source.loop = false;
            source.volume = 1f;
            return source;
        }
    }
}
