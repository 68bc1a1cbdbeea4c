using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    // Build index 0: the main menu (MainMenuController). New Game shows without a save, Continue with one (the
    // controller decides at Start); both load the farm (index 2). The options panel holds the volume sliders, the
    // shadow toggle and the save reset (its warning); the exit button asks first. Each button's listener is the
    // call its persistent onClick makes. No chicken: the controller reads none, and a main menu chick
    // (ChickenAI.isMainMenuChick) would need a grid and farm bounds the menu doesn't have to do more than stand.
    public static class MainMenuScene
    {
        public static void Build()
        {
            MainMenuController menu = Play.Build.Add<MainMenuController>("MainMenuController");

            // The listener sits on the camera, as in Unity's default scene
            GameObject camera = Play.Build.Object("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            menu.mainListener = camera.AddComponent<AudioListener>();

            // Music and the chickens' clucking play from the start and loop (play on awake); the UI source clicks
            menu.MusicAudioSource = Source("MusicAudioSource", "MenuMusic", 44100 * 60, true);
            menu.ChookAudioSource = Source("ChookAudioSource", "Clucks", 44100 * 8, true);
            menu.UIAudioSource = Source("UIAudioSource", "Click", 4410, false);

            Transform canvas = Play.Build.UI("Canvas").transform;
            menu.NewGameButton = Play.Build.Button("NewGameButton", canvas, menu.PressedNewGame, "New Game");
            menu.ContinueButton = Play.Build.Button("ContinueButton", canvas, menu.LoadScene, "Continue");
            Play.Build.Button("OptionsButton", canvas, menu.ToggleOptions, "Options");
            Play.Build.Button("ExitButton", canvas, menu.ShowExitPanel, "Exit");

            // Options: volumes and shadows kept in PlayerPrefs; the reset warning comes from here (AcceptReset hides it)
            Transform options = Panel("OptionsPanel", canvas);
            menu.OptionsPanelObject = options.gameObject;
            menu.MusicSlider = Slider("MusicSlider", options, menu.ChangeVolumeMusic);
            menu.UISlider = Slider("UISlider", options, menu.ChangeVolumeUI);
            menu.SoundEffectSlider = Slider("SoundEffectSlider", options, menu.ChangeVolumeSoundEffect);
            menu.ShadowToggle = Play.Build.UI("ShadowToggle", options).AddComponent<Toggle>();
            menu.ShadowToggle.isOn = true;   // as Unity's UI menu makes it, so SetSliders' kept "off" is applied
            menu.ShadowToggle.onValueChanged.AddListener(on => menu.ToggleShadows());
            Play.Build.Button("ResetSaveButton", options, menu.ShowResetWarning, "Reset Save");
            Play.Build.Button("CloseOptionsButton", options, menu.HideOptions, "Close");

            // New game over a save: reset it (back to New Game), start over at once, or cancel
            Transform warning = Panel("NewGameWarningPanel", canvas, "Starting a new game will erase your farm. Are you sure?");
            menu.NewGameWarningPanel = warning.gameObject;
            Play.Build.Button("AcceptResetButton", warning, menu.AcceptReset, "Reset");
            Play.Build.Button("OverrideSaveButton", warning, menu.OverridingSave, "New Game");
            Play.Build.Button("CancelNewGameButton", warning, menu.CancelNewGame, "Cancel");

            Transform exit = Panel("ExitWarningPanel", canvas, "Are you sure you want to leave your chickens?");
            menu.ExitWarningPanel = exit.gameObject;
            Play.Build.Button("ExitYesButton", exit, menu.Exit, "Yes");
            Play.Build.Button("ExitNoButton", exit, menu.HideExitPanel, "No");

            menu.LoadingPanel = Panel("LoadingPanel", canvas, "Loading...").gameObject;

            Play.Build.Wire(menu.gameObject, camera, canvas.gameObject);
        }

        static AudioSource Source(string name, string clip, int samples, bool playOnAwake)
        {
            AudioSource source = Play.Build.Add<AudioSource>(name);
            source.clip = AudioClip.Create(clip, samples, 1, 44100, false);
            source.loop = playOnAwake;
            if (playOnAwake)
            {
                source.Play();
            }
            return source;
        }

        // A panel that starts hidden, with its message ("...Panel" holds "...Text")
        static Transform Panel(string name, Transform canvas, string message = null)
        {
            GameObject panel = Play.Build.UI(name, canvas);
            panel.SetActive(false);
            if (message != null)
                Play.Build.Text(name.Replace("Panel", "Text"), panel.transform, message);
            return panel.transform;
        }

        static Slider Slider(string name, Transform parent, UnityEngine.Events.UnityAction onChanged)
        {
            Slider slider = Play.Build.UI(name, parent).AddComponent<Slider>();
            slider.minValue = 0;
            slider.maxValue = 1;
            slider.onValueChanged.AddListener(v => onChanged());
            return slider;
        }
    }
}
