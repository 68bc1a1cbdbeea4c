/*
 * Describes one inspector-configured tutorial step and wires it to the UI signal that should end
 * it. StartEventMethod marks the step active, fires StartEvent, subscribes WaitCompleted to the
 * source chosen by WaitFor and switches on any extra buttons listed. EndEventMethod mirrors that:
 * it detaches the same handler and switches those buttons back off. WaitCompleted passes control
 * on by calling EnterNextStep on TutorialHandler.instance. The private bool properties feed the
 * Odin ShowIf attributes so the inspector hides fields that do not match the selected WaitFor
 * value.
 */
using Sirenix.OdinInspector;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[Serializable]
public class TutorialStep
{
    /// <summary>
    /// TutorialPanelPress has an empty case in both switches, and PlayerInput, BuildingSelection
    /// and EggHatch fall to the default branch, so StartEventMethod attaches no handler for those
    /// kinds.
    /// </summary>
    public enum WaitForType { None, TutorialPanelPress, UnityEvent, InputFieldEvent, ButtonPress, PlayerInput, ShopButtonPress, ConstructionButtonPress, BuildingSelection, EggShopButtonPress, EggHatch, ShopTitlePress};
    public enum PlayerInputType { Pan, Zoom, Rotate };

    [TextArea()]
    public string StepDescription;
    [TextArea()]
    [ShowIf("playerInput", true)]
    public string PhoneStepDescription;
    /// <summary>
    /// StartEventMethod sets these to true/false while the step runs, and EndEventMethod sets them
    /// to false/true once it has ended.
    /// </summary>
    public bool InStep = false;
    public bool FinishedStep = false;

    public WaitForType WaitFor;
    [ShowIf("unityEvent", true)]
    public UnityEvent WaitForEvent;
    [ShowIf("inputField", true)]
    public TMP_InputField WaitForInput;
    [ShowIf("buttonPress", true)]
    public Button WaitForButton;
    [ShowIf("shopButtonPress", true)]
    public ShopPanelButton WaitForShopButton;
    [ShowIf("constructionButtonPress", true)]
    public ConstructionButton WaitForConstructionButton;
    [ShowIf("buildingSelection", true)]
    public Building.GiveType WaitForBuildingGiveType;
    [ShowIf("eggButtonPress", true)]
    public EggShopButton WaitForEggButton;
    /// <summary>
    /// Shown for the four button-based WaitFor kinds; EndEventMethod resets its color to
    /// NormalImageColor only for ButtonPress and ShopButtonPress.
    /// </summary>
    [ShowIf("eitherButton", true)]
    public Image WaitForButtonImage;
    [ShowIf("useColor", true)]
    public Color NormalImageColor;
    [ShowIf("playerInput", true)]
    public PlayerInputType InputType;
    [ShowIf("eggHatch", true)]
    public Chicken.ChickenRarity WaitForEggRarity;
    [ShowIf("shopTitlePress", true)]
    public ShopPanelTitleButton WaitForShopTitle;
    [ShowIf("shopTitlePress", true)]
    public TextMeshProUGUI ShopTitleText;

    public bool UseChickenName;
    [ShowIf("UseChickenName", true)]
    public int ChickenNameID;

    public bool JiggleButton;

    public bool MoveTutorialHolder;
    [ShowIf("MoveTutorialHolder", true)]
    public bool ReturnToOriginalPos;
    [ShowIf("MoveTutorialHolder", true)]
    public Vector2 ToPos;
    [ShowIf("MoveTutorialHolder", true)]
    public Vector2 ToSize;

    /// <summary>
    /// Each flag gates a loop in both StartEventMethod and EndEventMethod, so the listed buttons
    /// are switched on at step start and off at step end.
    /// </summary>
    public bool EnableShopButtons;
    public bool EnableConstructionButtons;
    public bool EnableNormalButtons;
    [ShowIf("EnableShopButtons", true)]
    public ShopPanelButton[] ShopButtonsToEnable;
    [ShowIf("EnableConstructionButtons", true)]
    public ConstructionButton[] ConstructionButtonsToEnable;
    [ShowIf("EnableNormalButtons", true)]
    public Button[] NormalButtonsToEnable;

    /// <summary>
    /// StartEvent and EndEvent fire after the flags change but before any wait handler is attached
    /// or detached.
    /// </summary>
    [FoldoutGroup("Events")]
    public UnityEvent StartEvent;
    [FoldoutGroup("Events")]
    public UnityEvent DuringEvent;
    [FoldoutGroup("Events")]
    public UnityEvent EndEvent;

    /// <summary>
    /// Each getter compares WaitFor to one enum value and is named as a string in a ShowIf
    /// attribute; the empty setter throws away assignments, so the result always follows WaitFor.
    /// </summary>
    bool tutorialPress {
        get {
            if (WaitFor == WaitForType.TutorialPanelPress) return true;
            return false;
        }
        set { }
    }
    bool unityEvent {
        get {
            if (WaitFor == WaitForType.UnityEvent) return true;
            return false;
        }
        set { }
    }
    bool inputField {
        get {
            if (WaitFor == WaitForType.InputFieldEvent) return true;
            return false;
        }
        set { }
    }
    bool buttonPress {
        get {
            if (WaitFor == WaitForType.ButtonPress) return true;
            return false;
        }
        set { }
    }
    bool playerInput
    {
        get
        {
            if (WaitFor == WaitForType.PlayerInput) return true;
            return false;
        }
        set { }
    }
    bool buildingSelection {
        get {
            if (WaitFor == WaitForType.BuildingSelection) return true;
            return false;
        }
        set { }
    }
    bool shopButtonPress {
        get {
            if (WaitFor == WaitForType.ShopButtonPress) return true;
            return false;
        }
        set { }
    }
    bool eggButtonPress {
        get {
            if (WaitFor == WaitForType.EggShopButtonPress) return true;
            return false;
        }
        set { }
    }
    bool constructionButtonPress {
        get {
            if (WaitFor == WaitForType.ConstructionButtonPress) return true;
            return false;
        }
        set { }
    }
    bool eggHatch {
        get {
            if (WaitFor == WaitForType.EggHatch) return true;
            return false;
        }
        set { }
    }
    bool shopTitlePress {
        get {
            if (WaitFor == WaitForType.ShopTitlePress) return true;
            return false;
        }
        set { }
    }
    /// <summary>
    /// True for ButtonPress, ShopButtonPress, ConstructionButtonPress and EggShopButtonPress; for
    /// example, WaitFor = ButtonPress makes both eitherButton and useColor true, so
    /// WaitForButtonImage and NormalImageColor appear in the inspector.
    /// </summary>
    bool eitherButton
    {
        get
        {
            if (WaitFor == WaitForType.ShopButtonPress || 
                WaitFor == WaitForType.ButtonPress || 
                WaitFor == WaitForType.ConstructionButtonPress || 
                WaitFor == WaitForType.EggShopButtonPress) return true;
            return false;
        }
        set { }
    }
    /// <summary>
    /// Adds ShopTitlePress to the button kinds, so NormalImageColor is also shown for title steps.
    /// </summary>
    bool useColor {
        get {
            if (eitherButton || shopTitlePress) return true;
            return false;
        }
        set { }
    }

    /// <summary>
    /// InStep is set before StartEvent is invoked, so StartEvent listeners already see the step as
    /// active and not finished.
    /// </summary>
    public void StartEventMethod()
    {
        InStep = true;
        FinishedStep = false;
        if (StartEvent != null) StartEvent.Invoke();
        // Attach WaitCompleted to the single source chosen by WaitFor; the matching case in
        // EndEventMethod detaches the same method, so the two switches must change together or the
        // handler stays subscribed after the step.
        switch (WaitFor) {
            case WaitForType.TutorialPanelPress:

                break;
            case WaitForType.UnityEvent:
                if (WaitForEvent != null) WaitForEvent.AddListener(WaitCompleted);
                
                break;
            case WaitForType.InputFieldEvent:
                
                // Input-field events pass the text, so the string overload of WaitCompleted is
                // chosen here, and it ignores that text.
                WaitForInput.onSubmit.AddListener(WaitCompleted);
                WaitForInput.onEndEdit.AddListener(WaitCompleted);
                break;
            case WaitForType.ButtonPress:
                WaitForButton.interactable = true;
                WaitForButton.onClick.AddListener(WaitCompleted);
                break;
            case WaitForType.ShopButtonPress:
                WaitForShopButton.enabled = true;
                // These custom button types take the handler through their onClick delegate with
                // +=, not AddListener, and EndEventMethod removes it with -=.
                WaitForShopButton.onClick += WaitCompleted;
                break;
            case WaitForType.ConstructionButtonPress:
                WaitForConstructionButton.onClick += WaitCompleted;
                break;
            case WaitForType.EggShopButtonPress:
                WaitForEggButton.enabled = true;
                WaitForEggButton.onClick += WaitCompleted;
                break;
            case WaitForType.ShopTitlePress:
                WaitForShopTitle.enabled = true;
                WaitForShopTitle.onClick += WaitCompleted;
                break;
            default:
                break;
        }

        // With a flag set, its array is indexed without a null check on the array itself, and only
        // the shop-button loop skips null entries.
        if (EnableConstructionButtons)
        {
            for (int i = 0; i < ConstructionButtonsToEnable.Length; i++)
            {
                ConstructionButtonsToEnable[i].enabled = true;
            }
            
        }
        if (EnableShopButtons)
        {
            for (int i = 0; i < ShopButtonsToEnable.Length; i++)
            {
                if (ShopButtonsToEnable[i] != null) ShopButtonsToEnable[i].enabled = true;
            }
        }
        if (EnableNormalButtons)
        {
            for (int i = 0; i < NormalButtonsToEnable.Length; i++)
            {
                NormalButtonsToEnable[i].interactable = true;
            }
        }
    }

    /// <summary>
    /// Changes no state; it only invokes DuringEvent when one is assigned.
    /// </summary>
    public void DuringEventMethod()
    {
        if (DuringEvent != null) DuringEvent.Invoke();
    }

    /// <summary>
    /// Undoes StartEventMethod: the flags flip to finished, EndEvent fires, then the wait handler
    /// and the extra buttons are turned off.
    /// </summary>
    public void EndEventMethod()
    {
        InStep = false;
        FinishedStep = true;
        if (EndEvent != null) EndEvent.Invoke();
        switch (WaitFor)
        {
            case WaitForType.TutorialPanelPress:

                break;
            case WaitForType.UnityEvent:
                if (WaitForEvent != null) WaitForEvent.RemoveListener(WaitCompleted);
                break;
            case WaitForType.InputFieldEvent:

                WaitForInput.onSubmit.RemoveListener(WaitCompleted);
                WaitForInput.onEndEdit.RemoveListener(WaitCompleted);
                break;
            case WaitForType.ButtonPress:
                WaitForButton.interactable = false;
                WaitForButton.onClick.RemoveListener(WaitCompleted);
                // Restores the button's normal color, so WaitForButtonImage needs to be assigned
                // for ButtonPress and ShopButtonPress steps.
                WaitForButtonImage.color = NormalImageColor;
                break;
            case WaitForType.ShopButtonPress:
                WaitForShopButton.onClick -= WaitCompleted;
                WaitForButtonImage.color = NormalImageColor;
                WaitForShopButton.enabled = false;
                break;
            case WaitForType.ConstructionButtonPress:
                WaitForConstructionButton.onClick -= WaitCompleted;
                break;
            case WaitForType.EggShopButtonPress:
                WaitForEggButton.enabled = false;
                WaitForEggButton.onClick -= WaitCompleted;
                break;
            case WaitForType.ShopTitlePress:
                WaitForShopTitle.enabled = false;
                WaitForShopTitle.onClick -= WaitCompleted;
                break;
            default:
                break;
        }

        // Sets every listed button to disabled unconditionally, even one that was enabled before
        // the step began.
        if (EnableConstructionButtons)
        {
            for (int i = 0; i < ConstructionButtonsToEnable.Length; i++)
            {
                ConstructionButtonsToEnable[i].enabled = false;
            }

        }
        if (EnableShopButtons)
        {
            for (int i = 0; i < ShopButtonsToEnable.Length; i++)
            {
                if (ShopButtonsToEnable[i] != null) ShopButtonsToEnable[i].enabled = false;
            }
        }
        if (EnableNormalButtons)
        {
            for (int i = 0; i < NormalButtonsToEnable.Length; i++)
            {
                NormalButtonsToEnable[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Does not end this step itself; it asks TutorialHandler.instance to advance, and any call to
    /// EndEventMethod has to come from that path.
    /// </summary>
    public void WaitCompleted()
    {
        TutorialHandler.instance.EnterNextStep();
    }
    /// <summary>
    /// Adapter so UnityEvent&lt;string&gt; sources such as the input field can call the
    /// parameterless WaitCompleted; the argument is discarded.
    /// </summary>
    void WaitCompleted(string arg0)
    {
        WaitCompleted();
    }

}
