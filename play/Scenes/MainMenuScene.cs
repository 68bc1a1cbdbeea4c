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
            menu.NewGameButton = Button("NewGameButton", "New Game", canvas, menu.PressedNewGame);
            menu.ContinueButton = Button("ContinueButton", "Continue", canvas, menu.LoadScene);
            Button("OptionsButton", "Options", canvas, menu.ToggleOptions);
            Button("ExitButton", "Exit", canvas, menu.ShowExitPanel);

            // Options: volumes and shadows kept in PlayerPrefs; the reset warning comes from here (AcceptReset hides it)
            GameObject options = Play.Build.UI("OptionsPanel", canvas);
            menu.OptionsPanelObject = options;
            menu.MusicSlider = Slider("MusicSlider", options.transform, menu.ChangeVolumeMusic);
            menu.UISlider = Slider("UISlider", options.transform, menu.ChangeVolumeUI);
            menu.SoundEffectSlider = Slider("SoundEffectSlider", options.transform, menu.ChangeVolumeSoundEffect);
            menu.ShadowToggle = Play.Build.UI("ShadowToggle", options.transform).AddComponent<Toggle>();
            menu.ShadowToggle.onValueChanged.AddListener(on => menu.ToggleShadows());
            Button("ResetSaveButton", "Reset Save", options.transform, menu.ShowResetWarning);
            Button("CloseOptionsButton", "Close", options.transform, menu.HideOptions);
            options.SetActive(false);

            // New game over a save: reset it (back to New Game), start over at once, or cancel
            GameObject warning = Play.Build.UI("NewGameWarningPanel", canvas);
            menu.NewGameWarningPanel = warning;
            Play.Build.Text("NewGameWarningText", warning.transform, "Starting a new game will erase your farm. Are you sure?");
            Button("AcceptResetButton", "Reset", warning.transform, menu.AcceptReset);
            Button("OverrideSaveButton", "New Game", warning.transform, menu.OverridingSave);
            Button("CancelNewGameButton", "Cancel", warning.transform, menu.CancelNewGame);
            warning.SetActive(false);

            GameObject exit = Play.Build.UI("ExitWarningPanel", canvas);
            menu.ExitWarningPanel = exit;
            Play.Build.Text("ExitWarningText", exit.transform, "Are you sure you want to leave your chickens?");
            Button("ExitYesButton", "Yes", exit.transform, menu.Exit);
            Button("ExitNoButton", "No", exit.transform, menu.HideExitPanel);
            exit.SetActive(false);

            GameObject loading = Play.Build.UI("LoadingPanel", canvas);
            menu.LoadingPanel = loading;
            Play.Build.Text("LoadingText", loading.transform, "Loading...");
            loading.SetActive(false);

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

        // A button with its label
        static Button Button(string name, string label, Transform parent, UnityEngine.Events.UnityAction onClick)
        {
            Button button = Play.Build.Button(name, parent, onClick);
            Play.Build.Text(name + "Label", button.transform, label);
            return button;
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
