// The maker's kit (CalviLioKit), written for this project from its callers.
using UnityEngine;

/// <summary>
/// Singleton that places one of its seven particle systems at a point and plays it. Each kind of
/// effect has exactly one system, so every call reuses that same system.
/// </summary>
public class EffectsController : CalviLioKit.Singleton<EffectsController> {

    [Header("Particles")]
    public ParticleSystem smokeParticles;
    public ParticleSystem tapParticles;
    public ParticleSystem successParticles;
    public ParticleSystem loveParticles;
    public ParticleSystem cureParticles;
    public ParticleSystem confettiParticles;
    public ParticleSystem changeClothesParticles;

    [Space(12)] [Header("Distance From The Camera Of Screen Positions")]
    public float screenPositionDepth = 5f;

    /// <summary>
    /// Smoke, tap and success effects take screen positions by default. Love, cure, confetti and
    /// change-clothes effects always take world positions.
    /// </summary>
    public void ShowSmokeParticles(Vector3 position, bool isWorldPosition = false) {
        ShowParticles(smokeParticles, position, isWorldPosition);
    }

    public void ShowTapParticles(Vector3 position, bool isWorldPosition = false) {
        ShowParticles(tapParticles, position, isWorldPosition);
    }

    public void ShowSuccessParticles(Vector3 position, bool isWorldPosition = false) {
        ShowParticles(successParticles, position, isWorldPosition);
    }

    public void ShowLoveParticles(Vector3 position) {
        ShowParticles(loveParticles, position, true);
    }

    public void ShowCureParticles(Vector3 position) {
        ShowParticles(cureParticles, position, true);
    }

    public void ShowConfettiParticles(Vector3 position) {
        ShowParticles(confettiParticles, position, true);
    }

    public void ShowChangeClothesParticles(Vector3 position) {
        ShowParticles(changeClothesParticles, position, true);
    }

    /// <summary>
    /// World positions are used unchanged. Screen positions need Camera.main to be converted.
    /// </summary>
    private void ShowParticles(ParticleSystem particles, Vector3 position, bool isWorldPosition) {
        if (!isWorldPosition) {
            // For a screen position, the passed z is dropped and replaced by screenPositionDepth.
            position = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, screenPositionDepth));
        }

        particles.transform.position = position;
        particles.Play();
    }
}
