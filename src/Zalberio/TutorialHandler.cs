using UnityEngine;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

// This script is the main component of the tutorial, it it what enables the buttons etc and handles tutorial sections.
public class TutorialHandler : MonoBehaviour
{
    public GameController gameController;
    public InfoRingHandler infoRingHandler;
    public ChickenHandler chickenHandler;
    public UIHandler uiHandler;
    public SaveLoadHandler saveLoadHandler;

    // Used in editor to make sure that the tutorial runs during testing
    public bool DebugPlayTutorial;

    public bool InTutorial = false;

    #region TutorialPopup
    // The object that the tutorial text and the continue button is parented to
    public GameObject TutorialPopUpObject;
    public RectTransform TutorialPopupRect;
    public Vector2 TutorialAnchorPos;
    public Vector2 TutorialSizeDelta;
    private Vector2 FromTutAnchor;
    private Vector2 FromTutSize;
    public float TutorialMoveSpeed;
    private float TutorialMoveTime = 0;
    // The text field where the tutorial text is entered
    public TextMeshProUGUI TutorialTitleField;
    public TextMeshProUGUI TutorialDescriptionField;
    // The object that will fade away and become unclikable if the next step is blocked by an input we're waiting for
    public GameObject TutorialContinueObject;
    #endregion

    #region IntentionPointer
    // Used to point out what button we're currently waiting for a click from
    public GameObject IntentionPointerObject;
    // Validation field for when we inject the chickenname
    private string ChickenNameString;
    // The colors the IntentionPointer object is lerping between while blinking
    public Color BlinkColor;
    private Color ToColor;
    public float BlinkSpeed;
    private float BlinkTime;
    private float BlinkSinVal;
    #endregion

    #region ShopAndPanel
    // All the buttons that will be disabled by the tutorial so we don't get an exception from trying to disable buttons that don't exist yet
    [ListDrawerSettings(Expanded = false)]
    public Button[] AllButtons;
    // Special buttons that will be used sometimes, this is to make new buttons appear
    public ShopPanelTitleButton ShopPanelTitleButton;
    public ShopPanelTitleButton ShopPanelExitButton;
    // These buttons sometimes gets disabeled because a step waits specifically for a button in the shop, this gives us a way to enable them again
    [ListDrawerSettings(Expanded = false)]
    public ShopPanelButton[] AllShopButtons;
    // Same as above
    [ListDrawerSettings(Expanded = false)]
    public ConstructionButton[] AllConstructionButton;
    // Same as above
    [ListDrawerSettings(Expanded = false)]
    public EggShopButton[] AllEggShopButtons;
    #endregion

    // The array of all tutorial sections
    [ListDrawerSettings(Expanded = false)]
    public TutorialSection[] Sections;

    // Used to store the progress of the user on all sections exept for 2, defaults to the same amount of sections
    public SectionStorage[] SectionsStorage;

    public TutorialSection CurrentSection;

    public static TutorialHandler instance;

    public void Start()
    {
        // Only the first handler to start becomes the instance. A later one keeps running but is
        // never reachable through instance.
        if (instance == null)
            instance = this;

        // Returns early, so FirstPlay is neither written nor read and the camera unlocks below
        // never run in this mode.
        if (DebugPlayTutorial)
        {
            CurrentSection = Sections[0];
            StartSection(0);
            return;
        }
        // Check if this is the first time we play
        else if (!PlayerPrefs.HasKey("FirstPlay"))
        {
            PlayerPrefs.SetInt("FirstPlay", 0);
        }
        // FirstPlay is set to 1 as soon as the tutorial starts, not when it ends. A relaunch after
        // that takes the unlock branch below.
        if (PlayerPrefs.GetInt("FirstPlay") == 0)
        {
            CurrentSection = Sections[0];
            StartSection(0);
            PlayerPrefs.SetInt("FirstPlay", 1);
        }
        // If has played before and has finished tutorial the panning, moving and rotating are now allowed in the first instance when no tutorial is running. If it hasnt played before, these steps are unlocked at the end of the tutorial
        else if (PlayerPrefs.GetInt("FirstPlay") == 1)
        {
            gameController.UnlockRotating();
            gameController.UnlockPanning();
            gameController.UnlockZooming();
        }
    }

    

    // Handle intention pointer and pressed button stuff
    public void Update()
    {
        if (InTutorial)
        {
            if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.EggHatch)
            {
                // Completes on the first frame if no eggs are incubating when the step starts.
                if (chickenHandler.currentIncubatingEggs <= 0)
                    CurrentSection.CurrentStep.WaitCompleted();
            }

            if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.PlayerInput)
            {
                switch (CurrentSection.CurrentStep.InputType)
                {
                    case TutorialStep.PlayerInputType.Pan:
                        if (gameController.isPanning)
                            CurrentSection.CurrentStep.WaitCompleted();
                        break;
                    case TutorialStep.PlayerInputType.Zoom:
                        if (gameController.isZooming)
                            CurrentSection.CurrentStep.WaitCompleted();
                        break;
                    case TutorialStep.PlayerInputType.Rotate:
                        if (gameController.isRotating)
                            CurrentSection.CurrentStep.WaitCompleted();
                        break;
                }
            }
            if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.BuildingSelection)
            {
                if (infoRingHandler.SelectedBuilding != null && infoRingHandler.SelectedBuilding.DoesGive(CurrentSection.CurrentStep.WaitForBuildingGiveType))
                    CurrentSection.CurrentStep.WaitCompleted();
            }

            // Handle the jiggle of the selected button or the fade between its two colors
            if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.ButtonPress || CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.ShopButtonPress || CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.ConstructionButtonPress || CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.EggShopButtonPress)
            {
                if (CurrentSection.CurrentStep.JiggleButton)
                {
                    // This part handlers the "JIGGLE" of the buttonimage if that option is selected for this step
                    BlinkTime = Time.time;
                    // Time.time is used here, so the jiggle phase does not restart with BlinkTime.
                    // The result gives a rotation of plus or minus 10 degrees and a scale from 1
                    // up to 1 + 10/15, about 1.67.
                    BlinkSinVal = Mathf.Sin(BlinkTime * 5f) * 10f;

                    var rot = CurrentSection.CurrentStep.WaitForButtonImage.transform.localRotation.eulerAngles;
                    var scale = CurrentSection.CurrentStep.WaitForButtonImage.transform.localScale;

                    rot.z = BlinkSinVal;
                    scale.x = 1 + (Mathf.Abs(BlinkSinVal) / 15f);
                    scale.y = 1 + (Mathf.Abs(BlinkSinVal) / 15f);
                    scale.z = 1 + (Mathf.Abs(BlinkSinVal) / 15f);

                    CurrentSection.CurrentStep.WaitForButtonImage.transform.localRotation = Quaternion.Euler(rot);
                    CurrentSection.CurrentStep.WaitForButtonImage.transform.localScale = scale;
                }
                else
                {
                    // This part handlers the "Fade" of the buttonimage if that option is selected for this step
                    BlinkTime += Time.deltaTime * BlinkSpeed;

                    // just sin wave did not work as the change was not abrupt enough
                    BlinkSinVal = AbsPulse(BlinkTime);
                    ToColor = Color.Lerp(CurrentSection.CurrentStep.NormalImageColor, BlinkColor, BlinkSinVal);

                    CurrentSection.CurrentStep.WaitForButtonImage.color = ToColor;
                }
            }

            // Re-snaps the pointer every frame so it follows the button if the button moves.
            if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.ButtonPress && IntentionPointerObject.transform.position != CurrentSection.CurrentStep.WaitForButton.transform.position)
            {
                IntentionPointerObject.transform.position = CurrentSection.CurrentStep.WaitForButton.transform.position;
            }

            // No Input needed so we make the Continue blink instead
            if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.None)
            {
                BlinkTime = Time.time;
                // Scale pulses between 1 and 1.05.
                BlinkSinVal = Mathf.Sin(BlinkTime * 5f);
                var scale = TutorialContinueObject.transform.localScale;

                scale.x = 1 + (Mathf.Abs(BlinkSinVal) / 20f);
                scale.y = 1 + (Mathf.Abs(BlinkSinVal) / 20f);
                scale.z = 1 + (Mathf.Abs(BlinkSinVal) / 20f);

                TutorialContinueObject.transform.localScale = scale;
            }

            if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.ShopTitlePress)
            {
                BlinkTime += Time.deltaTime * BlinkSpeed;

                // just sin wave did not work as the change was not abrupt enough
                BlinkSinVal = AbsPulse(BlinkTime);
                ToColor = Color.Lerp(CurrentSection.CurrentStep.NormalImageColor, BlinkColor, BlinkSinVal);

                CurrentSection.CurrentStep.ShopTitleText.color = ToColor;
            }

            if (CurrentSection.CurrentStep.MoveTutorialHolder)
            {
                // Stops once the time passes 1. Vector2.Lerp clamps its t to 0..1, so the frame
                // that overshoots still lands exactly on the target.
                if (TutorialMoveTime <= 1)
                {
                    TutorialMoveTime += Time.deltaTime * TutorialMoveSpeed;

                    if (CurrentSection.CurrentStep.ReturnToOriginalPos)
                    {
                        TutorialPopupRect.anchoredPosition = Vector2.Lerp(FromTutAnchor, TutorialAnchorPos, TutorialMoveTime);
                        TutorialPopupRect.sizeDelta = Vector2.Lerp(FromTutSize, TutorialSizeDelta, TutorialMoveTime);
                    }
                    else
                    {
                        TutorialPopupRect.anchoredPosition = Vector2.Lerp(FromTutAnchor, CurrentSection.CurrentStep.ToPos, TutorialMoveTime);
                        TutorialPopupRect.sizeDelta = Vector2.Lerp(FromTutSize, CurrentSection.CurrentStep.ToSize, TutorialMoveTime);
                    }

                }
            }
        }
    }
    private float AbsPulse(float time)
    {
        // Triangle wave from 0 to 1 with a period of 0.1 in time units. The % binds before the
        // subtraction. Examples: time 0 gives |1000-0|/1000 = 1, time 0.025 gives |1000-500|/1000
        // = 0.5, time 0.05 gives 0, and time 0.1 gives 1 again. Because it starts at 1, a freshly
        // reset BlinkTime shows full BlinkColor.
        return (Mathf.Abs(1000 - (int)((time * 10f * 2f) * 1000) % 2000)) / 1000f;
    }

    // This runs when we want to start a new section
    public void StartSection(int fromStep)
    {
        InTutorial = true;
        foreach (Button butt in AllButtons)
            butt.interactable = false;
        // Null entries are skipped only in this array. The other arrays must have no null entries.
        foreach (ShopPanelButton butt in AllShopButtons)
            if (butt != null)
                butt.enabled = false;
        foreach (ConstructionButton butt in AllConstructionButton)
            butt.enabled = false;
        foreach (EggShopButton butt in AllEggShopButtons)
            butt.enabled = false;
        ShopPanelTitleButton.enabled = false;
        ShopPanelExitButton.enabled = false;
        // CurrentSection must be set before this call, and its SectionID must be a valid index
        // into SectionsStorage.
        SectionsStorage[CurrentSection.SectionID].completedSection = false;
        SectionsStorage[CurrentSection.SectionID].reachedStep = fromStep;

        // Run the start method for the section
        CurrentSection.StartEventMethod(fromStep);
        TutorialPopUpObject.SetActive(true);

        // The Wait for none mean that the player need to click to continue, we activate the continue button because that is how we continue
        if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.None)
        {
            TutorialContinueObject.SetActive(true);
        }
        // If we dont wait for a button click we make the buttoon inactive so that it doesnt confuse the player
        else
        {
            TutorialContinueObject.SetActive(false);
        }

        // This is the more complex input check. We use it when the text is more detailed than it just "Click the button"
        if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.PlayerInput)
        {
            TutorialDescriptionField.text = CurrentSection.CurrentStep.StepDescription;
        }
        // The last of the wait statements, it is for when we need the chickens name to appear in the text
        else if (CurrentSection.CurrentStep.UseChickenName)
        {
            ChickenNameString = CurrentSection.CurrentStep.StepDescription;
            // Every occurrence of the literal token "chickenName" is replaced. ChickenNameID must
            // index an existing chicken.
            ChickenNameString = ChickenNameString.Replace("chickenName", chickenHandler.Chickens[CurrentSection.CurrentStep.ChickenNameID].Name);
            TutorialDescriptionField.text = ChickenNameString;
        }
        // Lastly, we have the default which is the normal wait=for button type text
        else
        {
            TutorialDescriptionField.text = CurrentSection.CurrentStep.StepDescription;
        }

        BlinkTime = 0;

        TutorialTitleField.text = CurrentSection.SectionTitle;
    }

    // When we reach the last step and wants to end the section
    public void EndSection()
    {
        // Run the end method for the section
        CurrentSection.EndEventMethod();
        SectionsStorage[CurrentSection.SectionID].completedSection = true;
        // Marks the last step as reached, e.g. 3 for a 4-step section.
        SectionsStorage[CurrentSection.SectionID].reachedStep = CurrentSection.Steps.Length - 1;
        TutorialPopUpObject.SetActive(false);

        // if the section has a sub section, start it
        if (CurrentSection.HasConnectedSection)
        {
            // A connected section starts straight away. Buttons stay disabled and InTutorial stays
            // true until the last section of the chain ends.
            CurrentSection = CurrentSection.NextConnectedSection;
            StartSection(0);
        }
        else
        {
            // We restore the buttons back to normal
            foreach (Button butt in AllButtons)
                butt.interactable = true;
            foreach (ShopPanelButton butt in AllShopButtons)
                if (butt != null)
                    butt.enabled = true;
            foreach (ConstructionButton butt in AllConstructionButton)
                butt.enabled = true;
            foreach (EggShopButton butt in AllEggShopButtons)
                butt.enabled = true;
            ShopPanelTitleButton.enabled = true;
            ShopPanelExitButton.enabled = true;
            BlinkTime = 0;
            InTutorial = false;
            GlobalEventManager.instance.TutorialFinished();
            saveLoadHandler.Save();
        }
    }

    // This is run when a step is started, we use "None" in the waifor field to tell it that we use a continue button as input
    public void StartStep()
    {
        CurrentSection.CurrentStep.StartEventMethod();

        // Again, we have a few ways to show the wait for type to the user. this is how we validate the chickenname in the following texts
        if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.PlayerInput)
        {
            TutorialDescriptionField.text = CurrentSection.CurrentStep.StepDescription;
        }
        else if (CurrentSection.CurrentStep.UseChickenName)
        {
            ChickenNameString = CurrentSection.CurrentStep.StepDescription;
            ChickenNameString = ChickenNameString.Replace("chickenName", chickenHandler.Chickens[CurrentSection.CurrentStep.ChickenNameID].Name);
            TutorialDescriptionField.text = ChickenNameString;
        }
        else
        {
            TutorialDescriptionField.text = CurrentSection.CurrentStep.StepDescription;
        }

        // The popup move starts from wherever the popup is now. These start values and
        // TutorialMoveTime are set only here, not in StartSection.
        FromTutAnchor = TutorialPopupRect.anchoredPosition;
        FromTutSize = TutorialPopupRect.sizeDelta;
        TutorialMoveTime = 0;

        // Again, the sustain for buttons
        if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.None)
        {
            TutorialContinueObject.SetActive(true);
        }
        else
        {
            TutorialContinueObject.SetActive(false);
        }

        // If we need the player to click a button, we point it out with the intentionobject aswell
        if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.ButtonPress)
        {
            // Only ButtonPress waits get the pointer. Shop, construction and egg shop waits are
            // shown only by the blink or jiggle in Update.
            if (!IntentionPointerObject.activeSelf)
                IntentionPointerObject.SetActive(true);
            IntentionPointerObject.transform.position = CurrentSection.CurrentStep.WaitForButton.transform.position;
        }
        // otherwise we just mske sure its inactive
        else
        {
            if (IntentionPointerObject.activeSelf)
                IntentionPointerObject.SetActive(false);
        }
    }

    // Runs when we hit continue or get the wait for input we had
    public void EnterNextStep()
    {
        // Advances only the first step that is InStep and not FinishedStep, then breaks, so one
        // call moves at most one step. If no step matches, nothing happens. The body mixes
        // Steps[i] and CurrentSection.CurrentStep, so the matched step is expected to be
        // CurrentStep.
        for (int i = 0; i < CurrentSection.Steps.Length; i++)
        {
            if (!CurrentSection.Steps[i].FinishedStep && CurrentSection.Steps[i].InStep)
            {
                CurrentSection.Steps[i].EndEventMethod();

                // All these buttons show what they want to be pressed, this makes sure that they go back to normal 
                if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.ButtonPress || CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.ShopButtonPress || CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.ConstructionButtonPress || CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.EggShopButtonPress)
                {
                    // Resets the blink phase and puts the button image back to its normal color,
                    // rotation and scale before the next step starts.
                    BlinkTime = 0;
                    // Make the buttonblink repeat from the start
                    CurrentSection.Steps[i].WaitForButtonImage.color = CurrentSection.Steps[i].NormalImageColor;
                    CurrentSection.CurrentStep.WaitForButtonImage.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    CurrentSection.CurrentStep.WaitForButtonImage.transform.localScale = Vector3.one;
                }

                // Could have been one of the other cases but this is only relevant when whe want something to change when we click the shoptitle
                if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.ShopTitlePress)
                {
                    BlinkTime = 0;
                    CurrentSection.Steps[i].ShopTitleText.color = CurrentSection.Steps[i].NormalImageColor;
                }

                // We didnt jiggle if we didnt wait for a player click on a button
                TutorialContinueObject.transform.localScale = Vector3.one;

                // True only when i is the last index, e.g. i = 4 with 5 steps.
                if (i + 1 > CurrentSection.Steps.Length - 1)
                {
                    EndSection();
                }
                else
                {
                    CurrentSection.CurrentStep = CurrentSection.Steps[i + 1];
                    // Progress is stored before StartStep runs, so the saved reachedStep already
                    // points at the new step.
                    SectionsStorage[CurrentSection.SectionID].reachedStep = i + 1;
                    StartStep();
                }
                break;
            }
        }
    }

    // The save of the tutorial doesnt contain the exact step, just the section and at which step it was so that when we start the game from that point, we can do the other steps of the section without waiting for the player
    public void ResumeSection(TutorialSection section, int step)
    {
        CurrentSection = section;
        // Steps before the resume point are marked finished so EnterNextStep's search skips them.
        // step must be below Steps.Length, because StartSection indexes Steps with it.
        for (int i = 0; i < step; i++)
        {
            if (section.Steps[i].WaitFor == TutorialStep.WaitForType.ButtonPress)
                section.Steps[i].WaitForButton.enabled = true;
            if (section.Steps[i].WaitFor == TutorialStep.WaitForType.ShopButtonPress)
                section.Steps[i].WaitForShopButton.enabled = true;
            section.Steps[i].FinishedStep = true;
        }
        StartSection(step);
    }

    // We have this button on the popup because when the player clicks the popup, he expects some continue effect thats why we had no start popup
    public void PressedTutorialHolder()
    {
        // We make sure that we are using the continue button and not just waiting for a button click
        if (CurrentSection.CurrentStep.WaitFor == TutorialStep.WaitForType.None)
        {
            // We only play the button sound if we press the popup, not the actual button
            AudioManager.instance.PlayUISound(0);
            EnterNextStep();
        }
    }

    public void LoadFromUserData(SectionStorage[] data)
    {
        // The array length follows the save data, so any SectionID used later must be below
        // data.Length. New instances are made so the loaded array is not shared.
        SectionsStorage = new SectionStorage[data.Length];
        // We update our own storage to the values of the ones from save
        for (int i = 0; i < SectionsStorage.Length; i++)
        {
            SectionsStorage[i] = new SectionStorage();
            SectionsStorage[i].completedSection = data[i].completedSection;
            SectionsStorage[i].reachedStep = data[i].reachedStep;
        }
    }
    #region Debug
    [Button]
    // This is a debug button that i used for testing the first play of the game
    public void ResetFirstPlayPref()
    {
        PlayerPrefs.SetInt("FirstPlay", 0);
        PlayerPrefs.SetInt("FirstLoad", 0);

        // Only the first section's steps are reset.
        foreach (TutorialStep ste in Sections[0].Steps)
            ste.FinishedStep = false;
    }

    [Button]
    // This is a debug button that i used if i add new sections during the test so that i dont have to delete all my save
    public void AssignAllSections()
    {
        // Gives one storage entry per section with default values: not completed, step 0.
        SectionsStorage = new SectionStorage[Sections.Length];
        for (int i = 0; i < SectionsStorage.Length; i++)
            SectionsStorage[i] = new SectionStorage();

        // just avoiding exception when trying to reweite reference during play mode
        foreach (TutorialSection sec in Sections)
        {
            // Clears the stored step reference so each section picks a fresh one when it starts.
            sec.CurrentStep = null;
        }
    }
    #endregion
}


/// <summary>
/// Per-section progress. reachedStep is an index into that section's Steps.
/// </summary>
[System.Serializable]
public class SectionStorage
{
    public bool completedSection;
    /// <summary>
    /// Index of the last step reached in the section's Steps array.
    /// </summary>
    public int reachedStep;
}


/// <summary>
/// One tutorial section. SectionID links it to its entry in SectionsStorage.
/// </summary>
[System.Serializable]
public class TutorialSection
{
    public string SectionTitle;
    public bool InSection;
    public bool FinishedSection;

    // The index of the section, used to find its progress in the storage
    public int SectionID;

    // The steps available to this section
    [ListDrawerSettings(ShowIndexLabels = true)]
    public TutorialStep[] Steps;
    public TutorialStep CurrentStep;

    // Event that triggers on starting the section, usually not needed
    public UnityEvent StartEvent;
    // Event that triggers on ending the sctio0n, used to restore game state to normal
    public UnityEvent EndEvent;
    /// <summary>
    /// When true, EndSection starts NextConnectedSection from step 0 instead of finishing the
    /// tutorial.
    /// </summary>
    public bool HasConnectedSection;
    [ShowIf("HasConnectedSection", true)]
    public TutorialSection NextConnectedSection;


    public void StartEventMethod(int startFromStep)
    {
        InSection = true;
        FinishedSection = false;

        // startFromStep must be a valid index. CurrentStep is assigned before StartEvent fires, so
        // listeners already see the new step.
        CurrentStep = Steps[startFromStep];
        if (StartEvent != null)
            StartEvent.Invoke();

        CurrentStep.StartEventMethod();
    }

    public void EndEventMethod()
    {
        InSection = false;
        FinishedSection = true;

        if (EndEvent != null)
            EndEvent.Invoke();
    }
}
