/*
 * Plays every sound in the scene: UI clips and music on fixed sources, ambient loops, and
 * positional one-shots sent through pools of AudioPerformer objects. Start loads the three saved
 * volumes from PlayerPrefs into the sliders and starts music track 0 looping. Each Update compares
 * the camera's orthographic size with GameController.ZoomBounds to slide the listener toward the
 * camera and to refresh PerformerMinDistance. On a random timer, Update also picks a transform
 * from the chook list, which AudioTargetCollector triggers fill, and hands it to a free performer.
 * Slider callbacks save each volume back to PlayerPrefs and push it onto sources that are already
 * playing.
 */
using Cinemachine;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using DG.Tweening;

public class AudioManager : MonoBehaviour
{
    public Transform AudioListener;
    /// <summary>
    /// The listener is lerped each frame between its parent's origin and this local position; at a
    /// zoom factor of 1 it sits exactly here.
    /// </summary>
    public Vector3 CameraLocalPosition;

    #region Components

    public AudioSource UIAudioSource;
    public AudioSource MusicAudioSource;
    public AudioSource AmbientAudioSource;

    public Slider UISlider;
    public Slider SoundEffectSlider;
    public Slider MusicSlider;

    public GameController gameController;

    #endregion
    #region 2D Sounds

    [Range(0.0f, 1.0f)]
    public float UISoundVolume;
    public AudioClass[] UISounds;
    public AudioClass[] SpecificUISounds; // Referienced by numbers
    public enum UISound { Confirm } // Index into UISounds
    public enum UIEffects { ButtonClick } // Index into UISounds

    #endregion
    #region 3D Sounds
    
    [Range(0.0f, 1.0f)]
    public float SpacialSoundVolume;
    /// <summary>
    /// Pitch range that PlaySpacialSound uses for every spatial clip, in place of the clip's own
    /// PitchRange.
    /// </summary>
    public Vector2 SpacialSoundPitchRange;
    public AudioClass[] SpacialSounds;

    /// <summary>
    /// Zoom factor that drives the listener position; Update recomputes it every frame, so the
    /// value set in Start only lasts until the first frame.
    /// </summary>
    float AmbientDistance;
    public AudioClass[] AmbientSounds;
    public enum AudioPerformerType { Chook, Speech, Building }

    #endregion
    #region Music

    [Range(0.0f, 1.0f)]
    public float MusicVolume;
    public AudioClass[] MusicSounds;
    #endregion

    #region Audio Performers

    /// <summary>
    /// Recomputed every frame from camera zoom and passed to each Perform call; a value of exactly
    /// 0 makes the performer skip the sound.
    /// </summary>
    [FoldoutGroup("Audio Performers")]
    [ReadOnly]public float PerformerMinDistance;

    #region Chook

    /// <summary>
    /// Minimum and maximum seconds between two random chook sounds.
    /// </summary>
    [FoldoutGroup("Performer Targets")]
    public Vector2 ChookPerformerTimes;
    /// <summary>
    /// Time.time after which the next chook may play; it starts at 0, so the first frame that has a
    /// target plays one at once.
    /// </summary>
    float CurrentChookTimer;
    /// <summary>
    /// AudioTargetCollector triggers add and remove entries here; a transform that enters twice is
    /// added twice.
    /// </summary>
    [FoldoutGroup("Performer Targets"), ReadOnly]
    public List<Transform> ChookTransforms = new List<Transform>();
    [FoldoutGroup("Audio Performers")]
    public AudioPerformer[] ChookPerformers;
    [FoldoutGroup("Audio Performers")]
    public AudioPerformer[] SpeechPerformers;
    [FoldoutGroup("Audio Performers")]
    public AudioPerformer[] BuildingPerformers;

    #endregion

    #region Audio Performer Sounds

    [FoldoutGroup("Performer Sounds")]
    public AudioClass[] ChookSounds;
    [FoldoutGroup("Performer Sounds")]
    public AudioClass[] SpeechSounds;
    [FoldoutGroup("Performer Sounds")]
    public AudioClass[] BuildingSounds;

    #endregion

    #endregion

    #region Private Variables

    #region Audio Target Values

    int selectedChookTransform;

    #endregion
    #region Debug Values

    public bool DebugPerformers;
    [ShowIf("DebugPerformers", true)]public Transform debugPos;
    float debugTime;

    #endregion

    #endregion

    #region Unity
    public static AudioManager instance;
    private void Start()
    {
        if (!instance)
        {
            // Only the first manager to start becomes the shared instance; later ones keep running
            // but cannot be reached through it.
            instance = this;
        }

        // Replaces the inspector-assigned music source with the one found by type and the "Music"
        // tag, and enables it if one is found.
        MusicAudioSource = FindHelper.FindComponentOfTypeAndTag<AudioSource>("Music");
        if (MusicAudioSource)
        {
            MusicAudioSource.enabled = true;
        }


        // Must run before PlayMusic so that MusicVolume holds the saved value when the first
        // track's volume is set.
        SetSliders();

        // Start-time estimate 1/(1+n), where n is the zoom normalised over ZoomBounds: with bounds
        // (5,15), size 5 gives 1 and size 15 gives 0.5.
        AmbientDistance = 1 * (1 / (1 + (gameController.MainVirtualCamera.m_Lens.OrthographicSize - gameController.ZoomBounds.x) / (gameController.ZoomBounds.y - gameController.ZoomBounds.x)));

        PlayMusic(0, true);
    }
    void Update()
    {
        // Uses a range shortened by 2: with ZoomBounds (5,17), size 5 gives 1, size 15 gives 0 and
        // size 17 gives -0.2; Vector3.Lerp clamps t to [0,1], so any size past 15 keeps the
        // listener at the origin.
        AmbientDistance = 1 - ((gameController.MainVirtualCamera.m_Lens.OrthographicSize - gameController.ZoomBounds.x) / (gameController.ZoomBounds.y - 2 - gameController.ZoomBounds.x));
        //Listner Pos
        AudioListener.localPosition = Vector3.Lerp(Vector3.zero, CameraLocalPosition, AmbientDistance);
        //Chook Chants
        UpdatePerformerRadii();
        // The timer only advances after a sound is attempted, so while the list is empty it stays
        // in the past and a chook plays on the first frame a target appears.
        if (ChookTransforms.Count > 0 && Time.time > CurrentChookTimer)
        {
            // The int overload of Random.Range excludes the upper bound, so every valid list index
            // can be chosen and none past the end.
            selectedChookTransform = Random.Range(0, ChookTransforms.Count);
            PlayAudioPerformer(ChookTransforms[selectedChookTransform], AudioPerformerType.Chook, true);
            // The float overload of Random.Range includes both ends, giving a delay between
            // ChookPerformerTimes.x and ChookPerformerTimes.y seconds.
            CurrentChookTimer = Time.time + Random.Range(ChookPerformerTimes.x, ChookPerformerTimes.y);
        }
    }
    #endregion

    #region Audio performing helpers
    void UpdatePerformerRadii()
    {
        // Same formula as the listener factor in Update; at size ZoomBounds.y - 2 it is exactly 0,
        // which AudioPerformer.Perform treats as a reason not to play.
        PerformerMinDistance = 1 - ((gameController.MainVirtualCamera.m_Lens.OrthographicSize - gameController.ZoomBounds.x) / (gameController.ZoomBounds.y - 2 - gameController.ZoomBounds.x));
    }

    /// <summary>
    /// Picks a random clip for the type and gives it to the first performer whose InUse is false;
    /// if every performer is busy, the request is dropped. Chook and Speech first refuse a
    /// transform that some performer already targets; Building does not check.
    /// </summary>
    public void PlayAudioPerformer(Transform audioTransform, AudioPerformerType performerType, bool trackTransform)
    {
        switch (performerType)
        {
            case AudioPerformerType.Chook:
                for (int i = 0; i < ChookPerformers.Length; i++)
                {
                    // currentTarget is not cleared when a performer finishes, so this also matches
                    // a performer that played for this transform earlier and has not been given a
                    // new target.
                    if (ChookPerformers[i].currentTarget == audioTransform)
                    {
                        return;
                    }
                }
                for (int i = 0; i < ChookPerformers.Length; i++)
                {
                    if (ChookPerformers[i].InUse) continue;
                    ChookPerformers[i].Perform(ChookSounds[Random.Range(0, ChookSounds.Length)], audioTransform, PerformerMinDistance, SpacialSoundVolume, trackTransform);
                    break;
                }
                break;
            case AudioPerformerType.Speech:
                for (int i = 0; i < SpeechPerformers.Length; i++)
                {
                    if (SpeechPerformers[i].currentTarget == audioTransform)
                    {
                        return;
                    }
                }
                for (int i = 0; i < SpeechPerformers.Length; i++)
                {
                    if (SpeechPerformers[i].InUse) continue;
                    SpeechPerformers[i].Perform(SpeechSounds[Random.Range(0, SpeechSounds.Length)], audioTransform, PerformerMinDistance, SpacialSoundVolume, trackTransform);
                    break;
                }
                break;
            case AudioPerformerType.Building:
                for (int i = 0; i < BuildingPerformers.Length; i++)
                {
                    if (BuildingPerformers[i].InUse) continue;
                    BuildingPerformers[i].Perform(BuildingSounds[Random.Range(0, BuildingSounds.Length)], audioTransform, PerformerMinDistance, SpacialSoundVolume, trackTransform);
                    break;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays a clip chosen by the caller instead of a random one, with no duplicate-target check;
    /// the four-argument Perform always tracks the target.
    /// </summary>
    public void PlayAudioPerformer(Transform audioTransform, AudioPerformerType performerType, AudioClass sound)
    {
        switch (performerType)
        {
            case AudioPerformerType.Chook:
                for (int i = 0; i < ChookPerformers.Length; i++)
                {
                    if (ChookPerformers[i].InUse) continue;
                    ChookPerformers[i].Perform(sound, audioTransform, PerformerMinDistance, SpacialSoundVolume);
                    break;
                }
                break;
            case AudioPerformerType.Speech:
                for (int i = 0; i < SpeechPerformers.Length; i++)
                {
                    if (SpeechPerformers[i].InUse) continue;
                    SpeechPerformers[i].Perform(sound, audioTransform, PerformerMinDistance, SpacialSoundVolume);
                    break;
                }
                break;
            case AudioPerformerType.Building:
                for (int i = 0; i < BuildingPerformers.Length; i++)
                {
                    if (BuildingPerformers[i].InUse) continue;
                    BuildingPerformers[i].Perform(sound, audioTransform, PerformerMinDistance, SpacialSoundVolume);
                    break;
                }
                break;
            default:
                break;
        }
    }

    public void PlaySpeechSound(Transform audioTransform, bool trackTransform)
    {
        // Speech is dropped outright when the source is more than 15 world units from the
        // listener, before the pools are searched.
        if (Vector3.Distance(audioTransform.position, AudioListener.position) > 15)
        {
            return;
        }
        for (int i = 0; i < SpeechPerformers.Length; i++)
        {
            if (SpeechPerformers[i].currentTarget == audioTransform)
            {
                return;
            }
        }
        for (int i = 0; i < SpeechPerformers.Length; i++)
        {
            if (SpeechPerformers[i].InUse) continue;
            SpeechPerformers[i].Perform(SpeechSounds[Random.Range(0, SpeechSounds.Length)], audioTransform, PerformerMinDistance, SpacialSoundVolume, trackTransform);
            break;
        }
    }

    #endregion

    #region Sound Play Methods

    #region 2D
    /// <summary>
    /// Plays UISounds[0] at UISoundVolume scaled by the clip's VolumeAffector, with a random pitch
    /// from the clip's range; all UI sounds share one source, so each call replaces the sound
    /// before it.
    /// </summary>
    public void PlayUISound()
    {
        UIAudioSource.clip = UISounds[0].Clip;
        UIAudioSource.volume = UISoundVolume * UISounds[0].VolumeAffector;
        UIAudioSource.pitch = Random.Range(UISounds[0].PitchRange.x, UISounds[0].PitchRange.y);
        UIAudioSource.Play();
    }
    public void PlayUISound(int soundID)
    {
        UIAudioSource.clip = UISounds[soundID].Clip;
        UIAudioSource.volume = UISoundVolume * UISounds[soundID].VolumeAffector;
        UIAudioSource.pitch = Random.Range(UISounds[soundID].PitchRange.x, UISounds[soundID].PitchRange.y);
        UIAudioSource.Play();
    }
    /// <summary>
    /// Casts the enum to its index, so the enum's order must match the UISounds array.
    /// </summary>
    public void PlayUISound(UISound sound)
    {
        PlayUISound((int)sound);
    }
    /// <summary>
    /// Pitch is not set here, so the sound keeps the pitch left by the last UI sound.
    /// </summary>
    public void PlayUISoundRandom()
    {
        int randomSound = Random.Range(0, UISounds.Length);
        UIAudioSource.clip = UISounds[randomSound].Clip;
        UIAudioSource.volume = UISoundVolume * UISounds[randomSound].VolumeAffector;
        UIAudioSource.Play();
    }

    //Used to play the specific sounds that will happen from clicking the pieces
    public void PlaySpecificUISound(int soundID)
    {
        UIAudioSource.clip = SpecificUISounds[soundID].Clip;
        UIAudioSource.volume = UISoundVolume * SpecificUISounds[soundID].VolumeAffector;
        UIAudioSource.pitch = Random.Range(SpecificUISounds[soundID].PitchRange.x, SpecificUISounds[soundID].PitchRange.y);
        UIAudioSource.Play();
    }

    #endregion

    #region 3D
    public void PlaySpacialSound(AudioSource spacialSource)
    {
        spacialSource.clip = SpacialSounds[0].Clip;
        spacialSource.volume = SpacialSoundVolume * SpacialSounds[0].VolumeAffector;
        spacialSource.pitch = Random.Range(SpacialSoundPitchRange.x, SpacialSoundPitchRange.y);
        spacialSource.Play();
    }

    /// <summary>
    /// Unlike the one-argument overload, this one also scales the rolloff distances by zoom.
    /// </summary>
    public void PlaySpacialSound(AudioSource spacialSource, int soundID)
    {
        spacialSource.clip = SpacialSounds[soundID].Clip;
        spacialSource.volume = SpacialSoundVolume * SpacialSounds[soundID].VolumeAffector;
        float distance = (gameController.MainVirtualCamera.m_Lens.OrthographicSize - gameController.ZoomBounds.x) / (gameController.ZoomBounds.y - gameController.ZoomBounds.x);
        // distance is the zoom normalised over ZoomBounds: 0 gives min 10 and max 35, and 1 (size
        // at ZoomBounds.y) gives min 5 and max 17.5.
        spacialSource.minDistance = 1 * (10 / (1 + distance));
        spacialSource.maxDistance = 1 * (35 / (1 + distance));
        spacialSource.pitch = Random.Range(SpacialSoundPitchRange.x, SpacialSoundPitchRange.y);
        spacialSource.Play();
    }
    #endregion

    #region Music

    /// <summary>
    /// Leaves loop unchanged, so looping follows whatever the last PlayMusic(int, bool) call set.
    /// </summary>
    public void PlayMusic()
    {
        MusicAudioSource.clip = MusicSounds[0].Clip;
        MusicAudioSource.volume = MusicVolume * MusicSounds[0].VolumeAffector;
        MusicAudioSource.Play();
    }

    public void PlayMusic(int soundID, bool looping)
    {
        MusicAudioSource.clip = MusicSounds[soundID].Clip;
        MusicAudioSource.volume = MusicVolume * MusicSounds[soundID].VolumeAffector;
        MusicAudioSource.loop = looping;
        MusicAudioSource.Play();
    }

    public void PlayAmbient(int SoundID,bool looping)
    {
        AmbientAudioSource.clip = AmbientSounds[SoundID].Clip;
        // Ambient loops use the sound-effect volume rather than a volume of their own.
        AmbientAudioSource.volume = SpacialSoundVolume * AmbientSounds[SoundID].VolumeAffector;
        AmbientAudioSource.loop = looping;
        AmbientAudioSource.Play();
    }

    public void StopAmbient(int SoundID)
    {
        // Stops only if the ambient source still holds this clip, so a later ambient that replaced
        // it keeps playing.
        if (AmbientAudioSource.clip!=AmbientSounds[SoundID].Clip)
        {
            return;
        }
        AmbientAudioSource.Stop();
    }
    #endregion

    #endregion

    #region Sliders
    /// <summary>
    /// For each of the three keys, writes a default of 1 on first run, loads the saved value into
    /// its field, and only then copies all three fields into the sliders.
    /// </summary>
    public void SetSliders()
    {

        if (!PlayerPrefs.HasKey("UIVol"))
        {
            PlayerPrefs.SetFloat("UIVol", 1);
        }
        UISoundVolume = PlayerPrefs.GetFloat("UIVol");



        if (!PlayerPrefs.HasKey("SEVol"))
        {
            PlayerPrefs.SetFloat("SEVol", 1);
        }
        SpacialSoundVolume = PlayerPrefs.GetFloat("SEVol");



        if (!PlayerPrefs.HasKey("MusicVol"))
        {
            PlayerPrefs.SetFloat("MusicVol", 1);
        }
        MusicVolume = PlayerPrefs.GetFloat("MusicVol");



        UISlider.value = UISoundVolume;
        SoundEffectSlider.value = SpacialSoundVolume;
        MusicSlider.value = MusicVolume;
    }

    /// <summary>
    /// Only the stored volume changes; the UI source takes the new level the next time a UI sound
    /// plays.
    /// </summary>
    public void ChangeVolumeUI()
    {
        UISoundVolume = UISlider.value;
        PlayerPrefs.SetFloat("UIVol", UISoundVolume);
    }

    public void ChangeVolumeSoundEffect()
    {
        SpacialSoundVolume = SoundEffectSlider.value;
        PlayerPrefs.SetFloat("SEVol", SpacialSoundVolume);

        // The ambient source gets the raw slider value, without the current ambient clip's
        // VolumeAffector.
        AmbientAudioSource.volume = SpacialSoundVolume;

        // Each performer keeps its clip's affector, so rescaling keeps each clip's balance and
        // also applies to sounds already playing.
        for (int i = 0; i < ChookPerformers.Length; i++)
        {
            ChookPerformers[i].source.volume = SpacialSoundVolume * ChookPerformers[i].currentSoundAffector;
        }
        for (int i = 0; i < SpeechPerformers.Length; i++)
        {
            SpeechPerformers[i].source.volume = SpacialSoundVolume * SpeechPerformers[i].currentSoundAffector;
        }
        for (int i = 0; i < BuildingPerformers.Length; i++)
        {
            BuildingPerformers[i].source.volume = SpacialSoundVolume * BuildingPerformers[i].currentSoundAffector;
        }
    }
    
    public void ChangeVolumeMusic()
    {
        MusicVolume = MusicSlider.value;
        PlayerPrefs.SetFloat("MusicVol", MusicVolume);

        // Also raw, without the track's VolumeAffector, until the next PlayMusic call sets the
        // volume again.
        MusicAudioSource.volume = MusicVolume;
    }
    #endregion

    #region Debug

    /// <summary>
    /// Odin inspector button for auditioning a UI sound by index from either array, using the same
    /// steps as PlaySpecificUISound and PlayUISound(int).
    /// </summary>
    [Button(ButtonSizes.Medium, ButtonStyle.FoldoutButton)]
    public void TestUISounds(bool specificSounds, int soundID)
    {
        if (specificSounds)
        {
            UIAudioSource.clip = SpecificUISounds[soundID].Clip;
            UIAudioSource.volume = UISoundVolume * SpecificUISounds[soundID].VolumeAffector;
            UIAudioSource.pitch = Random.Range(SpecificUISounds[soundID].PitchRange.x, SpecificUISounds[soundID].PitchRange.y);
            UIAudioSource.Play();
        }
        else
        {
            UIAudioSource.clip = UISounds[soundID].Clip;
            UIAudioSource.volume = UISoundVolume * UISounds[soundID].VolumeAffector;
            UIAudioSource.pitch = Random.Range(UISounds[soundID].PitchRange.x, UISounds[soundID].PitchRange.y);
            UIAudioSource.Play();
        }
    }
    #endregion
}
