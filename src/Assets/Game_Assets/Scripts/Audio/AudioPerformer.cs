/*
 * Acts as one voice in AudioManager's performer pools. Perform plays a one-shot at a target's
 * position and marks the performer busy until the clip's ClipTime has passed. Update then follows
 * the target when tracking is on and frees the performer when the time runs out or the target is
 * destroyed. AudioManager reads InUse to find a free performer and currentSoundAffector to rescale
 * volume.
 */
using UnityEngine;

public class AudioPerformer : MonoBehaviour
{
    public AudioManager audioManager;
    public AudioSource source;
    public bool InUse;
    public bool TrackTarget;
    public Transform currentTarget;
    float WaitTimer;

    public float currentSoundAffector = 1;

    void Update()
    {
        if (InUse)
        {
            if (currentTarget == null)
            {
                InUse = false;
                return;
            }
            if (TrackTarget) {
                transform.position = currentTarget.position;
            }
            if (Time.time > WaitTimer) InUse = false;
        }
    }

    public void Perform(AudioClass sound, Transform audioPosition, float minDistance, float baseVolume)
    {
        // A minDistance of exactly 0 skips the sound and leaves the performer's state as it was.
        if (minDistance == 0) return;
        TrackTarget = true;
        currentTarget = audioPosition;
        transform.position = currentTarget.position;
        source.pitch = Random.Range(sound.PitchRange.x, sound.PitchRange.y);
        source.volume = baseVolume * sound.VolumeAffector;
        currentSoundAffector = sound.VolumeAffector;
        source.PlayOneShot(sound.Clip);
        WaitTimer = Time.time + sound.ClipTime;

        InUse = true;
    }

    public void Perform(AudioClass sound, Transform audioPosition, float minDistance, float baseVolume, bool trackTarget)
    {
        if (minDistance == 0) return;
        TrackTarget = trackTarget;
        currentTarget = audioPosition;
        transform.position = currentTarget.position;
        source.pitch = Random.Range(sound.PitchRange.x, sound.PitchRange.y);
        source.volume = baseVolume * sound.VolumeAffector;
        currentSoundAffector = sound.VolumeAffector;
        source.PlayOneShot(sound.Clip);
        WaitTimer = Time.time + sound.ClipTime;

        InUse = true;
    }

    public void UpdateVolume(float toVol)
    {
        source.volume = toVol * currentSoundAffector;
    }
}
