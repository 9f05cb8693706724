// The maker's kit (CalviLioKit), written for this project from its callers.
namespace CalviLioKit {

    public enum SoundKitChannel {
        SFX_CHANNEL,
        MUSIC_CHANNEL,
        VOICE_CHANNEL
    }
}
