/*
 * Drives the main menu. On Start it seeds default preferences, loads the volumes and shadow
 * setting into the options controls, and shows New Game or Continue depending on whether a save
 * file exists for the current OS user. Button handlers open and close the warning, exit and
 * options panels, reset the first-load flags, and start an asynchronous load of build scene 2 at
 * most once. Volume and shadow changes are written to PlayerPrefs right away and applied to the
 * audio sources and QualitySettings.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;

public class MainMenuController : MonoBehaviour
{
    public bool SavePresent = false;
    public Button NewGameButton, ContinueButton;
    public GameObject NewGameWarningPanel;

    public GameObject ExitWarningPanel;

    public GameObject LoadingPanel;
    [FoldoutGroup("Options Menu")]
    public Slider MusicSlider;
    [FoldoutGroup("Options Menu")]
    public Slider UISlider;
    [FoldoutGroup("Options Menu")]
    public Slider SoundEffectSlider;
    [FoldoutGroup("Options Menu")]
    public Toggle ShadowToggle;
    [FoldoutGroup("Options Menu")]
    public GameObject OptionsPanelObject;

    public AudioSource MusicAudioSource, ChookAudioSource, UIAudioSource;

    public AudioListener mainListener;


    /// <summary>
    /// Cached copies of the PlayerPrefs values; SetSliders and the ChangeVolume methods keep them
    /// in step with the sliders.
    /// </summary>
    private float MusicVolume, SpacialSoundVolume, UISoundVolume;

    string _FileLocation, _FileName;

    public bool LoadingScene = false;
    void Start()
    {
        // Seeded before SetSliders reads it; otherwise GetInt would return 0 on first launch and
        // the toggle would show shadows off.
        if (!PlayerPrefs.HasKey("ShadowsOn"))
        {
            PlayerPrefs.SetInt("ShadowsOn", 1);
        } 

        SetSliders();

        _FileLocation = Application.persistentDataPath;
        // The OS user name is part of the file name, so each account on the machine has its own
        // save, and CheckForSave looks only at this exact path.
        _FileName = "SaveData" + System.Environment.UserName + ".xml";

        SavePresent = CheckForSave();

        // Exactly one of the two buttons is visible: New Game when no save exists, Continue when
        // one does.
        NewGameButton.gameObject.SetActive(!SavePresent);
        ContinueButton.gameObject.SetActive(SavePresent);

        SetSliders();
    }

    public void PressedNewGame()
    {
        UIAudioSource.Play();
        SetupNewSave();
        LoadScene();
    }
    
    public void OverridingSave()
    {
        SetupNewSave();
        LoadScene();
    }

    public void CancelNewGame()
    {
        NewGameWarningPanel.SetActive(false);
        UIAudioSource.Play();
    }

    //Load the scene by index, should work when buildindex is updated in build settings
    public void LoadScene()
    {
        // Guards against repeated presses starting several async loads; LoadingScene is never
        // cleared in this class.
        if (LoadingScene)
        {
            return;
        }
        LoadingPanel.SetActive(true);
        MusicAudioSource.enabled = false;
        ChookAudioSource.enabled = false;
        // Loads by build index, so this depends on the target scene staying at position 2 in the
        // build settings.
        SceneManager.LoadSceneAsync(2);
        LoadingScene = true;
    }
    public void ShowResetWarning()
    {
        NewGameWarningPanel.SetActive(true);
    }
    public void HideResetWarning()
    {
        NewGameWarningPanel.SetActive(false);
    }
    /// <summary>
    /// Resets only the PlayerPrefs flags and does not touch the save file; the buttons are then
    /// swapped so the player must start a new game.
    /// </summary>
    public void AcceptReset()
    {
        SetupNewSave();
        HideResetWarning();
        HideOptions();

        NewGameButton.gameObject.SetActive(true);
        ContinueButton.gameObject.SetActive(false);

    }
    public void ShowExitPanel()
    {
        ExitWarningPanel.SetActive(true);
    }
    public void HideExitPanel()
    {
        ExitWarningPanel.SetActive(false);
    }
    public void Exit()
    {
        Application.Quit();
    }

    public bool CheckForSave()
    {
        return File.Exists(Path.Combine(_FileLocation, _FileName));
    }

    public void SetupNewSave()
    {
        // Both flags go to 0; SetupNewSave neither creates nor deletes the save file.
        PlayerPrefs.SetInt("FirstLoad", 0);
        PlayerPrefs.SetInt("FirstPlay", 0);
    }

    public void ToggleOptions()
    {
        UIAudioSource.Play();
        if (OptionsPanelObject.activeSelf)
        {
            OptionsPanelObject.SetActive(false);
        }
        else
        {
            SetSliders();
            OptionsPanelObject.SetActive(true);
        }
    }

    public void HideOptions()
    {
        UIAudioSource.Play();
        OptionsPanelObject.SetActive(false);
    }

    public void ToggleShadows()
    {
        UIAudioSource.Play();
       // Shadows on means a shadow distance of 200, off means 0, and the choice is stored so
       // SetSliders can restore the toggle later.
       if(ShadowToggle.isOn == true)
        {
            PlayerPrefs.SetInt("ShadowsOn",1);
            QualitySettings.shadowDistance = 200;
        }
       else
        {
            PlayerPrefs.SetInt("ShadowsOn", 0);
            QualitySettings.shadowDistance = 0;
        }
    }

    public void SetSliders()
    {
        // A missing volume key defaults to 1 (full volume) and is written back, so later reads
        // find a stored value.
        if (!PlayerPrefs.HasKey("UIVol"))
            PlayerPrefs.SetFloat("UIVol", 1);
        UISoundVolume = PlayerPrefs.GetFloat("UIVol");

        if (!PlayerPrefs.HasKey("SEVol"))
            PlayerPrefs.SetFloat("SEVol", 1);
        SpacialSoundVolume = PlayerPrefs.GetFloat("SEVol");

        if (!PlayerPrefs.HasKey("MusicVol"))
            PlayerPrefs.SetFloat("MusicVol", 1);
        MusicVolume = PlayerPrefs.GetFloat("MusicVol");

        // Any stored value other than 1 shows the toggle as off.
        if (PlayerPrefs.GetInt("ShadowsOn") == 1)
        {
            ShadowToggle.isOn = true;
        }
        else
        {
            ShadowToggle.isOn = false;
        }

        UISlider.value = UISoundVolume;
        SoundEffectSlider.value = SpacialSoundVolume;
        MusicSlider.value = MusicVolume;

        UIAudioSource.volume = UISoundVolume;
        // The chicken audio source is driven by the sound-effect slider and the "SEVol" key.
        ChookAudioSource.volume = SpacialSoundVolume;
        MusicAudioSource.volume = MusicVolume;

    }

    /// <summary>
    /// Each change is saved to PlayerPrefs at once, so no separate save step is needed when the
    /// options panel closes.
    /// </summary>
    public void ChangeVolumeUI()
    {
        UISoundVolume = UISlider.value;
        PlayerPrefs.SetFloat("UIVol", UISoundVolume);

        UIAudioSource.volume = UISoundVolume;
    }

    public void ChangeVolumeSoundEffect()
    {
        SpacialSoundVolume = SoundEffectSlider.value;
        PlayerPrefs.SetFloat("SEVol", SpacialSoundVolume);

        ChookAudioSource.volume = SpacialSoundVolume;
    }

    public void ChangeVolumeMusic()
    {
        MusicVolume = MusicSlider.value;
        PlayerPrefs.SetFloat("MusicVol", MusicVolume);

        MusicAudioSource.volume = MusicVolume;
    }
}
