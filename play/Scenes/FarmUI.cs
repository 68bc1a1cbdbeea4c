using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    // The farm's canvas: the HUD, UIHandler with its panels (shop, egg shop, farm info, options, chicken menu,
    // missions), the info ring with the upgrade panel, the construction UI, the alerts, the event panel and the
    // tutorial. Each button's listener makes the call its persistent onClick makes. The world's scripts that hold
    // parts of this canvas (GameController's option toggles and event panel, AudioManager's sliders,
    // ConstructionHandler's UI) are linked to them here, as the scene file links them. Closed panels start inactive.
    public static partial class FarmUI
    {
        // The HUD and panel buttons the tutorial turns off while it runs (TutorialHandler.AllButtons)
        static List<Button> tutorialButtons;
        static RectTransform canvasRect;
        static readonly Color White = new Color(1f, 1f, 1f, 1f);

        public static GameObject Build()
        {
            tutorialButtons = new List<Button>();
            GameObject canvas = Play.Build.UI("Canvas");
            canvasRect = (RectTransform)canvas.transform;
            canvasRect.sizeDelta = new Vector2(Screen.width, Screen.height);
            GraphicRaycaster raycaster = canvas.AddComponent<GraphicRaycaster>();
            // Its own root, as Unity makes it
            Play.Build.Add<EventSystem>("EventSystem");
            Transform root = canvas.transform;

            TransitionManager transitions = Play.Build.Add<TransitionManager>("TransitionManager", root);
            transitions.LerpSpeed = 5f;
            transitions.InCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            transitions.OutCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

            UIHandler ui = Play.Build.Add<UIHandler>("UIHandler", root);
            ui.RequirementsMetColor = new Color(0.3f, 0.8f, 0.3f, 1f);
            ui.RequirementsNotMetColor = new Color(0.9f, 0.25f, 0.2f, 1f);
            ui.selectedEgg = new Egg();
            ui.MoreInfoButtonPos = new Vector3(-60, 0, 0);
            ui.BottomStatsButtonPos = new Vector3(0, 60, 0);
            ui.EggLockOffScreen = new Vector3(0, -2000, 0);

            // The world's scripts: the canvas parts they hold
            GameController game = Object.FindObjectOfType<GameController>();
            game.CanvasRaycaster = raycaster;
            ui.GameController = game;
            ui.ConstructionHandler = Object.FindObjectOfType<ConstructionHandler>();
            ui.ConstructionHandler.CanvasRect = canvasRect;

            Hud(ui, root);
            Shop(ui, root);
            EggShop(ui, root);
            FarmInfo(ui, root);
            Options(ui, root, game);
            InfoRing(ui, root);
            Construction(ui.ConstructionHandler, root);
            ChickenMenus(ui, root);
            Missions(ui, root);
            Alerts(root);
            EventPanel(root, game);

            // The shop's buttons, as UIHandler's CreateShopUI made them in the editor from the base buildings
            ui.CreateShopUI();
            ui.UpdateShopPanelButtonCosts();
            ui.SortAllShopPanels();
            Tutorial(ui, game, root);
            return canvas;
        }

        #region Helpers

        static Transform Panel(string name, Transform parent, bool active = true)
        {
            GameObject go = Play.Build.UI(name, parent);
            go.SetActive(active);
            return go.transform;
        }

        static TextMeshProUGUI Text(string name, Transform parent, string text = "") => Play.Build.Text(name, parent, text);

        // A button with its image; its click makes onClick's call
        static Button Button(string name, Transform parent, UnityAction onClick, string label = null, bool tutorialLocked = true)
        {
            Button button = Play.Build.Button(name, parent, onClick, label);
            button.gameObject.AddComponent<Image>();
            if (tutorialLocked)
                tutorialButtons.Add(button);
            return button;
        }

        // What a persistent call to the scene's object of type T does (found when clicked, like `call T.Method`)
        static UnityAction On<T>(Action<T> call) where T : Object => () => call(Object.FindObjectOfType<T>());

        static T Add<T>(string name, Transform parent) where T : Component => (T)Play.Build.Part(typeof(T), name, parent);

        // The named serialized UI parts of target, made under parent and named after their fields
        static void Parts(object target, Transform parent, params string[] fields)
        {
            foreach (string name in fields)
            {
                FieldInfo f = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
                f.SetValue(target, Play.Build.Part(f.FieldType, name, parent));
            }
        }

        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);

        #endregion

        #region HUD and panels

        // Cash, resources, happiness gauge, the farm's name and the buttons that open the panels
        static void Hud(UIHandler ui, Transform root)
        {
            Transform hud = Panel("HUD", root);
            ui.CashUI = Text("Cash", hud, "0");
            ui.FoodUI = Text("Food", hud, "0");
            ui.WaterUI = Text("Water", hud, "0");
            ui.SpaceUI = Text("Space", hud, "0");
            ui.ChickensUI = Text("Chickens", hud, "0");
            ui.HappinessBar = Add<Image>("HappinessBar", hud);
            ui.HappinessBar.fillAmount = 0;
            ui.HappinessBar.color = new Color(0.3f, 0.8f, 0.3f, 1f);
            ui.UnhappinessBar = Add<Image>("UnhappinessBar", hud);
            ui.UnhappinessBar.fillAmount = 0;
            ui.UnhappinessBar.color = new Color(0.9f, 0.25f, 0.2f, 1f);
            ui.HappinessValue = Text("Happiness", hud, "0");

            ui.FarmNameInputField = Add<TMP_InputField>("FarmNameInputField", hud);
            ui.FarmNameInputField.textComponent = Text("FarmName", ui.FarmNameInputField.transform, "");

            Button("ShopButton", hud, ui.ToggleShop, "Shop");
            Button("FarmInfoButton", hud, ui.ToggleFarmInfo, "Farm");
            Button("OptionsButton", hud, ui.ToggleOptions, "Options");
            // Construction mode: tap a building to move, turn or delete it
            Button("ConstructionModeButton", hud, On<ConstructionHandler>(c => c.ToggleConstructionMode()), "Build");
            Button("ChickenMenuButton", hud, ui.ToggleChickenMenu, "Chickens");
            // The missions button opens the panel and fills its lists
            Button("MissionsButton", hud, () =>
            {
                ui.ToggleMissionsMenu();
                if (ui.MissionsMenuOpen)
                    Object.FindObjectOfType<MissionsHandler>().OpenMissionsHolder();
            }, "Missions");

            ui.MoreInfoOpenButton = Button("MoreInfoOpenButton", hud, ui.ToggleMoreInfoUI).transform;
            ui.MoreInfoCloseButton = Button("MoreInfoCloseButton", hud, ui.ToggleMoreInfoUI).transform;
            ui.BottomStatsOpenButton = Button("BottomStatsOpenButton", hud, ui.ToggleBottomStats).transform;
            ui.BottomStatsCloseButton = Button("BottomStatsCloseButton", hud, ui.ToggleBottomStats).transform;
            ui.MoreInfoUIAnimator = Add<Animator>("MoreInfo", hud);
            ui.BottomStatsAnimator = Add<Animator>("BottomStats", hud);
        }

        // The farm's stats and its level upgrade (FarmBoundsHandler.UpgradeFarmLevel)
        static void FarmInfo(UIHandler ui, Transform root)
        {
            Transform panel = Panel("FarmInfo", root, false);
            ui.FarmInfoObject = panel.gameObject;
            Parts(ui, panel, "FarmLevelUI", "FarmChickenAmountUI", "FarmHappinessUI", "FarmEggWorthUI", "FarmEggLaySpeedUI",
                "FarmNormalChickenUI", "FarmRareChickenUI", "FarmGoldenChickenUI", "FarmPlusHappUI", "FarmMinusHappUI",
                "FarmWeatherHappUI", "FarmEggWorthBuildingUI", "FarmEggWorthChickenUI", "FarmUpgradeQuesUI", "BoundsCostUI");
            Button("UpgradeFarmButton", panel, On<FarmBoundsHandler>(f => f.UpgradeFarmLevel()), "Upgrade Farm");
            Button("FarmInfoCloseButton", panel, ui.ToggleFarmInfo, "Close");
        }

        // Shadows, hatch skip, delete skip (GameController) and the three volumes (AudioManager), kept in PlayerPrefs
        static void Options(UIHandler ui, Transform root, GameController game)
        {
            Transform panel = Panel("Options", root, false);
            ui.OptionsObject = panel.gameObject;
            game.ShadowToggle = Toggle("ShadowToggle", panel, g => g.ToggleShadows(), true);
            game.HatchSkipToggle = Toggle("HatchSkipToggle", panel, g => g.ToggleHatchSkip());
            game.DeletionSkipToggle = Toggle("DeleteSkipToggle", panel, g => g.ToggleDeletionSkip());
            AudioManager audio = Object.FindObjectOfType<AudioManager>();
            audio.UISlider = Slider("UIVolumeSlider", panel, a => a.ChangeVolumeUI());
            audio.SoundEffectSlider = Slider("SoundEffectSlider", panel, a => a.ChangeVolumeSoundEffect());
            audio.MusicSlider = Slider("MusicSlider", panel, a => a.ChangeVolumeMusic());
            Button("SaveAndExitButton", panel, On<GameController>(g => g.ExitGame()), "Save & Exit");
            Button("OptionsCloseButton", panel, ui.ToggleOptions, "Close");
        }

        // On where made with Unity's UI menu, so a kept "off" changes it and is applied
        static Toggle Toggle(string name, Transform parent, Action<GameController> onChange, bool on = false)
        {
            Toggle toggle = Add<Toggle>(name, parent);
            toggle.isOn = on;
            toggle.onValueChanged.AddListener(on => onChange(Object.FindObjectOfType<GameController>()));
            return toggle;
        }

        // Full volume, as AudioManager.SetSliders sets a new player's
        static Slider Slider(string name, Transform parent, Action<AudioManager> onChange)
        {
            Slider slider = Add<Slider>(name, parent);
            slider.value = 1f;
            slider.onValueChanged.AddListener(v => onChange(Object.FindObjectOfType<AudioManager>()));
            return slider;
        }

        // GlobalEventManager offers an event here; its button begins it (GameController.BeginEvent)
        static void EventPanel(Transform root, GameController game)
        {
            Transform panel = Panel("EventPanel", root, false);
            game.eventUIParent = panel.gameObject;
            game.eventTitle = Text("EventTitle", panel);
            game.eventDescription = Text("EventDescription", panel);
            Button button = Button("EventButton", panel, On<GameController>(g => g.BeginEvent()), null, false);
            game.buttonText = Text("EventButtonText", button.transform, "Start!");
        }

        // The alert popup with its buttons, and the side counts of waiting alerts (a press opens the first)
        static void Alerts(Transform root)
        {
            AlertManager alerts = Play.Build.Add<AlertManager>("AlertManager", root);
            alerts.AllPotentialAlerts = Play.Build.Data<Alert[]>("Alerts");
            alerts.WarningAlert = new Alert { AlertID = 0, AlertName = "", AlertContent = "", AlertType = Alert.alertType.Warning };
            alerts.SetupAlertSaves();

            Transform side = Panel("AlertSide", root);
            alerts.ImportantAlertSideUI = Button("ImportantAlertsButton", side, alerts.OpenImportantAlerts, null, false).gameObject;
            alerts.ImportantAlertAmountUI = Text("ImportantAlertAmount", alerts.ImportantAlertSideUI.transform, "0");
            alerts.TipsAlertSideUI = Button("TipsAlertsButton", side, alerts.OpenTipsAlerts, null, false).gameObject;
            alerts.TipsAlertAmountUI = Text("TipsAlertAmount", alerts.TipsAlertSideUI.transform, "0");
            alerts.InfoAlertSideUI = Button("InfoAlertsButton", side, alerts.OpenInfoAlerts, null, false).gameObject;
            alerts.InfoAlertAmountUI = Text("InfoAlertAmount", alerts.InfoAlertSideUI.transform, "0");

            Transform popup = Panel("AlertPopup", root, false);
            alerts.AlertPopup = popup;
            alerts.ImportantAlertPopupUI = Panel("ImportantAlert", popup).gameObject;
            alerts.TipsAlertPopupUI = Panel("TipAlert", popup).gameObject;
            alerts.InfoAlertPopupUI = Panel("InfoAlert", popup).gameObject;
            alerts.AlertNameUI = Text("AlertName", popup);
            alerts.AlertContentsUI = Text("AlertContents", popup);
            alerts.AlertPopupNextButton = Button("AlertNextButton", popup, alerts.NextAlert, "Next", false).gameObject;
            alerts.AlertPopupPrevButton = Button("AlertPrevButton", popup, alerts.PrevAlert, "Previous", false).gameObject;
            alerts.AlertAcceptButton = Button("AlertAcceptButton", popup, alerts.DismissAlert, "OK", false).gameObject;
            alerts.AlertStartEventButton = Button("AlertStartEventButton", popup, alerts.StartPumpkinEvent, "Start", false).gameObject;
            alerts.AlertDismissEventButton = Button("AlertDismissEventButton", popup, alerts.DismissAlert, "Not now", false).gameObject;
            alerts.AlertStartEventButton.SetActive(false);
            alerts.AlertDismissEventButton.SetActive(false);
        }

        #endregion
    }
}
