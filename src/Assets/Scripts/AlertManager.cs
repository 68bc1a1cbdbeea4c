/*
 * Tracks which alerts from a fixed set are raised, shows them in a popup and as per-category
 * counters, and keeps a save record for each. Alerts are raised in two ways: Update polls game
 * values each frame through MonitorAlerts, and handlers react to construction, chicken, pumpkin
 * and farm-level events. Both paths go through ActivateAlert, which fills CurrentAlerts and one
 * category list and may open the popup at once. The category lists drive the side counters and the
 * Next/Prev paging. AllPotentialAlerts and AlertSaves are indexed in parallel, and each alert's
 * AlertID doubles as its index.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Sirenix.OdinInspector;
using DG.Tweening;

public class AlertManager : MonoBehaviour {

	public GameController gameController;
	public ChickenHandler chickenHandler;
	public ConstructionHandler constructionHandler;
	public TutorialHandler tutorialHandler;
	public WeatherHandler weatherHandler;
	public FarmBoundsHandler farmBoundsHandler;
	public Transform AlertPopup;
    public TextMeshProUGUI AlertNameUI;
    public TextMeshProUGUI AlertContentsUI;
    public GameObject ImportantAlertPopupUI;
    public GameObject TipsAlertPopupUI;
    public GameObject InfoAlertPopupUI;
	public GameObject AlertPopupNextButton;
	public GameObject AlertPopupPrevButton;
	public GameObject AlertAcceptButton;
	public GameObject AlertStartEventButton;
	public GameObject AlertDismissEventButton;
    public GameObject ImportantAlertSideUI;
    public GameObject TipsAlertSideUI;
    public GameObject InfoAlertSideUI;
    public TextMeshProUGUI ImportantAlertAmountUI;
    public TextMeshProUGUI TipsAlertAmountUI;
    public TextMeshProUGUI InfoAlertAmountUI;
    /// <summary>
    /// Shared alert reused for every ad-hoc warning; its name and text are overwritten on each use,
    /// and it is never added to the category lists.
    /// </summary>
    public Alert WarningAlert;

	/// <summary>
	/// Every alert this manager knows, configured in the inspector; methods index it by AlertID, so
	/// each entry's AlertID must equal its position.
	/// </summary>
	public Alert[] AllPotentialAlerts;
	/// <summary>
	/// Cached length of AllPotentialAlerts, set in Start before any loop that uses it runs.
	/// </summary>
	int AlertLength;
    [ReadOnly]
    public List<Alert> CurrentAlerts = new List<Alert>();
    [ReadOnly]
    public List<Alert> ImportantAlerts = new List<Alert>();
    [ReadOnly]
    public List<Alert> InfoAlerts = new List<Alert>();
    [ReadOnly]
    public List<Alert> TipsAlerts = new List<Alert>();

    /// <summary>
    /// AlertID of the alert the popup shows, used by DismissAlert, NextAlert, PrevAlert and
    /// StartPumpkinEvent to find it again.
    /// </summary>
    int PopupAlertID;
    /// <summary>
    /// Position of the shown alert within its category list, which Next and Prev step from.
    /// </summary>
    int PopupAlertSectionID;

	bool ViewingFromManualPress;

	/// <summary>
	/// One record per alert, in the same order as AllPotentialAlerts; ActivateAlert,
	/// DeactivateAlert and SaveAlerts write into it by index.
	/// </summary>
	public AlertSave[] AlertSaves;

	EventData pumpkinEData;
	EventResults pumpkinEResults = new EventResults(0);

	/// <summary>
	/// Chicken names captured by the leave handlers and read later by DisplayAlert to build the
	/// popup text.
	/// </summary>
	string chickenLeavingName;
	string chickenLeftName;


	/// <summary>
	/// First AlertManager to start claims this static; later instances leave it unchanged.
	/// </summary>
	public static AlertManager instance;

	/// <summary>
	/// AlertLength must be set before SetUpAlertEvents, because its wake loop iterates over
	/// AlertLength and would otherwise run zero times.
	/// </summary>
	void Start () {
        if(!instance)
        {
            instance = this;
        }
        AlertLength = AllPotentialAlerts.Length;

        //Set up all the events
        SetUpAlertEvents();

        // Brings the side counters in line with the lists, hiding them all while nothing is
        // raised.
        UpdateAlertHolder();
    }

	/// <summary>
	/// Unsubscribes from every event subscribed in SetUpAlertEvents and puts each alert's event to
	/// sleep.
	/// </summary>
	void OnDisable() {

		//Reset all events
		ResetAlertEvents();
	}

    void Update () {
        // While the tutorial object is active and the tutorial is running, no alerts are polled.
        if (tutorialHandler.gameObject.activeSelf && tutorialHandler.InTutorial)
        {
            return;
        }
        MonitorAlerts();
	}

    /// <summary>
    /// Raises the alert at AlertID: marks it active, adds it to CurrentAlerts and its category
    /// list, refreshes the counters, shows it at once if it is an InstantAlert, and mirrors the
    /// state into AlertSaves. It does not check whether the alert is already active, so callers
    /// skip active alerts to avoid adding it twice to the lists. Calls made during the tutorial are
    /// dropped, and nothing retries them.
    /// </summary>
    public void ActivateAlert(int AlertID)
    {
        if (tutorialHandler.gameObject.activeSelf && tutorialHandler.InTutorial)
        {
            return;
        }
        AllPotentialAlerts[AlertID].ActivateAlert();
        CurrentAlerts.Add(AllPotentialAlerts[AlertID]);
        // Warning-type alerts fall through to default, so they sit in CurrentAlerts with no
        // category list and no counter.
        switch (AllPotentialAlerts[AlertID].AlertType)
        {
            case Alert.alertType.Important:
                ImportantAlerts.Add(AllPotentialAlerts[AlertID]);
                break;
            case Alert.alertType.Tip:
                TipsAlerts.Add(AllPotentialAlerts[AlertID]);
                break;
            case Alert.alertType.Info:
                InfoAlerts.Add(AllPotentialAlerts[AlertID]);
                break;
            default:
                break;
        }
        UpdateAlertHolder();
        // The display happens before AlertSaves is updated, and it reads whatever the event
        // handlers stored in the shared name and result fields.
        if (AllPotentialAlerts[AlertID].InstantAlert)
        {
            DisplayAlert(AlertID);
        }
        AlertSaves[AlertID].AlertActive = true;
        AlertSaves[AlertID].AlertActivationAmount = AllPotentialAlerts[AlertID].AlertActivationAmount;
    }

    /// <summary>
    /// Reverses ActivateAlert for an alert that is currently active. It removes the alert from the
    /// lists, marks it inactive, refreshes the counters and writes the new state into AlertSaves.
    /// Inactive alerts, and any call made during the tutorial, are ignored.
    /// </summary>
    public void DeactivateAlert(int AlertID)
    {
        if (!AllPotentialAlerts[AlertID].AlertActive)
        {
            return;
        }
        if (tutorialHandler.gameObject.activeSelf && tutorialHandler.InTutorial)
        {
            return;
        }
        CurrentAlerts.Remove(AllPotentialAlerts[AlertID]);
        switch (AllPotentialAlerts[AlertID].AlertType)
        {
            case Alert.alertType.Important:
                ImportantAlerts.Remove(AllPotentialAlerts[AlertID]);
                break;
            case Alert.alertType.Tip:
                TipsAlerts.Remove(AllPotentialAlerts[AlertID]);
                break;
            case Alert.alertType.Info:
                InfoAlerts.Remove(AllPotentialAlerts[AlertID]);
                break;
            default:
                break;
        }
        AllPotentialAlerts[AlertID].DeactivateAlert();
        UpdateAlertHolder();
        AlertSaves[AlertID].AlertActive = false;
        AlertSaves[AlertID].AlertActivationAmount = AllPotentialAlerts[AlertID].AlertActivationAmount;

    }

    /// <summary>
    /// Shows an ad-hoc message through the shared WarningAlert without adding it to any list, so no
    /// counter changes. DismissAlert deactivates it before handling any listed alert.
    /// </summary>
    public void ActivateWarningAlert(string warningName, string warningDescription)
    {
        WarningAlert.AlertName = warningName;
        WarningAlert.AlertContent = warningDescription;
        WarningAlert.ActivateAlert();

        DisplayAlert(WarningAlert);
    }
	/// <summary>
	/// Same steps as ActivateWarningAlert.
	/// </summary>
	public void ActivateWarningAlertFromLoad(string warningName, string warningDescription)
	{
		WarningAlert.AlertName = warningName;
		WarningAlert.AlertContent = warningDescription;
		WarningAlert.ActivateAlert();

		DisplayAlert(WarningAlert);
	}

	/// <summary>
	/// Runs each frame outside the tutorial and checks every alert against live game values. Active
	/// alerts with AutomaticDismiss are cleared once the watched value rises strictly above the
	/// threshold. Only Resource and Happiness alerts that fire below a value are cleared here.
	/// Inactive alerts are raised when the value reaches the threshold, inclusive on either side.
	/// Example: a BeneathAmount food alert with ResourceAmount 5 is raised at food 5, stays raised
	/// at 5, and is cleared at 6.
	/// </summary>
	public void MonitorAlerts()
	{
		for(int a = 0; a < AlertLength; a++)
		{
			// Active alerts are checked only for dismissal and inactive ones only for activation,
			// so an alert changes state at most once per frame.
			if (AllPotentialAlerts[a].AlertActive)
			{
				//Monitor To Deactivate
				if (!AllPotentialAlerts[a].AutomaticDismiss)
				{
					// Alerts without AutomaticDismiss stay raised until dismissed from the popup
					// or deactivated elsewhere.
					continue;
				}
				switch (AllPotentialAlerts[a].AlertCondition)
                {
                    case Alert.alertCondition.Resource:
                        switch (AllPotentialAlerts[a].ResourceType)
                        {
                            case Building.GiveType.Space:
                                if (AllPotentialAlerts[a].BeneathAmount)
                                {
                                    if (gameController.AvaliableSpace > AllPotentialAlerts[a].ResourceAmount)
                                    {
                                        DeactivateAlert(a);
                                    }
                                }
                                break;
                            case Building.GiveType.Food:
                                if (AllPotentialAlerts[a].BeneathAmount)
                                {
                                    if (gameController.CurrentFoodAvaliable > AllPotentialAlerts[a].ResourceAmount)
                                    {
                                        DeactivateAlert(a);
                                    }
                                }
                                break;
                            case Building.GiveType.Water:
                                if (AllPotentialAlerts[a].BeneathAmount)
                                {
                                    if (gameController.CurrentWaterAvaliable > AllPotentialAlerts[a].ResourceAmount)
                                    {
                                        DeactivateAlert(a);
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                        break;
					case Alert.alertCondition.Happiness:
						if (AllPotentialAlerts[a].BeneathAmount)
						{
							if (gameController.CurrentOverallHappiness > AllPotentialAlerts[a].HappinessAmount)
							{
								DeactivateAlert(a);
							}
						}
						break;
					default:
						break;
				}
			}
			else
			{
				// A one-time alert that has been raised once is never polled again.
				if (AllPotentialAlerts[a].OneTimeAlert && AllPotentialAlerts[a].AlertActivationAmount >= 1)
				{
					continue;
				}
                // Alerts chained to another alert wait until that alert has been raised at least
                // once; OtherAlertID indexes AllPotentialAlerts.
                if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActivationAmount < 1)
                {
                    continue;
                }
				//Monitor To Activate
				switch (AllPotentialAlerts[a].AlertCondition)
                {
                    case Alert.alertCondition.Resource:
                        switch (AllPotentialAlerts[a].ResourceType)
                        {
                            case Building.GiveType.Space:
                                if (AllPotentialAlerts[a].BeneathAmount)
                                {
                                    if (gameController.AvaliableSpace <= AllPotentialAlerts[a].ResourceAmount)
                                    {
                                        ActivateAlert(a);
                                    }
                                }
                                else
                                {
                                    if (gameController.AvaliableSpace >= AllPotentialAlerts[a].ResourceAmount)
                                    {
                                        ActivateAlert(a);
                                    }
                                }
                                break;
                            case Building.GiveType.Food:
                                if (AllPotentialAlerts[a].BeneathAmount)
                                {
                                    if (gameController.CurrentFoodAvaliable <= AllPotentialAlerts[a].ResourceAmount)
                                    {
                                        ActivateAlert(a);
                                    }
                                }
                                else
                                {
                                    if (gameController.CurrentFoodAvaliable >= AllPotentialAlerts[a].ResourceAmount)
                                    {
                                        ActivateAlert(a);
                                    }
                                }
                                break;
                            case Building.GiveType.Water:
                                if (AllPotentialAlerts[a].BeneathAmount)
                                {
                                    if (gameController.CurrentWaterAvaliable <= AllPotentialAlerts[a].ResourceAmount)
                                    {
                                        ActivateAlert(a);
                                    }
                                }
                                else
                                {
                                    if (gameController.CurrentWaterAvaliable >= AllPotentialAlerts[a].ResourceAmount)
                                    {
                                        ActivateAlert(a);
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case Alert.alertCondition.Happiness:
                        if (AllPotentialAlerts[a].BeneathAmount)
                        {
                            if (gameController.CurrentOverallHappiness <= AllPotentialAlerts[a].HappinessAmount)
                            {
                                ActivateAlert(a);
                            }
                        }
                        else
                        {
                            if (gameController.CurrentOverallHappiness >= AllPotentialAlerts[a].HappinessAmount)
                            {
                                ActivateAlert(a);
                            }
                        }
                        break;
                    // The chicken count is read from UsedSpace.
                    case Alert.alertCondition.ChickenAmount:
                        if (AllPotentialAlerts[a].BeneathAmount)
                        {
                            if (gameController.UsedSpace <= AllPotentialAlerts[a].ChickenAmount)
                            {
                                ActivateAlert(a);
                            }
                        }
                        else
                        {
                            if (gameController.UsedSpace >= AllPotentialAlerts[a].ChickenAmount)
                            {
                                ActivateAlert(a);
                            }
                        }
                        break;
                    case Alert.alertCondition.CashAmount:
                        if (AllPotentialAlerts[a].BeneathAmount)
                        {
                            if (gameController.CurrentCash <= AllPotentialAlerts[a].CashAmount)
                            {
                                ActivateAlert(a);
                            }
                        }
                        else
                        {
                            if (gameController.CurrentCash >= AllPotentialAlerts[a].CashAmount)
                            {
                                ActivateAlert(a);
                            }
                        }
                        break;
                    case Alert.alertCondition.IncomeAmount:
                        if (AllPotentialAlerts[a].BeneathAmount)
                        {
                            if (gameController.CurrentIncome <= AllPotentialAlerts[a].IncomeAmount)
                            {
                                ActivateAlert(a);
                            }
                        }
                        else
                        {
                            if (gameController.CurrentIncome >= AllPotentialAlerts[a].IncomeAmount)
                            {
                                ActivateAlert(a);
                            }
                        }
                        break;
                    // Compares the time of day of the current weather entry with the alert's
                    // configured Time, so the alert is raised as soon as those match.
                    case Alert.alertCondition.TimeOfDay:
                        if (weatherHandler.AllWeather[weatherHandler.CurrentWeather].TimeOfDay == AllPotentialAlerts[a].Time)
                        {
                            ActivateAlert(a);
                        }
                        break;
                    // Raised whenever the current forecast is rain; nothing in this loop clears
                    // Rain or TimeOfDay alerts.
                    case Alert.alertCondition.Rain:
                    if (weatherHandler.CurrentForecast == WeatherProperties.Forecast.Raining)
                        {
                            ActivateAlert(a);
                        }
                        break;
					default:
						break;
				}
			}
		}
	}

	/// <summary>
	/// Subscribes the alert handlers to the construction, chicken, pumpkin-event and farm-bounds
	/// events, then wakes each alert's own event. PumpkinAttackEvent.instance must already exist
	/// when Start runs.
	/// </summary>
	public void SetUpAlertEvents()
    {
        constructionHandler.OnConstruct += OnConstructEvent;
        chickenHandler.OnHatch += OnChickenHatchEvent;
		chickenHandler.OnChickenAboutToLeave += OnChickenAboutToLeave;
		chickenHandler.OnChickenLeft += OnChickenLeft;

		PumpkinAttackEvent.instance.EventStarted += OnPumpkinSmashStartEvent;
		PumpkinAttackEvent.instance.EventEnded += OnPumpkinSmashEndEvent;


		farmBoundsHandler.OnFarmLevel += OnFarmLevelEvent;

        //Events Wake
        for (int a = 0; a < AlertLength; a++)
        {
            AllPotentialAlerts[a].WakeEvent();
        }
    }

    /// <summary>
    /// Mirror of SetUpAlertEvents; unsubscribes the same handlers and puts each alert's event to
    /// sleep.
    /// </summary>
    public void ResetAlertEvents()
    {
        constructionHandler.OnConstruct -= OnConstructEvent;
        chickenHandler.OnHatch -= OnChickenHatchEvent;
		chickenHandler.OnChickenAboutToLeave -= OnChickenAboutToLeave;
		chickenHandler.OnChickenLeft -= OnChickenLeft;

		PumpkinAttackEvent.instance.EventStarted -= OnPumpkinSmashStartEvent;
		PumpkinAttackEvent.instance.EventEnded -= OnPumpkinSmashEndEvent;

		farmBoundsHandler.OnFarmLevel -= OnFarmLevelEvent;

        //Events Sleep
        for (int a = 0; a < AlertLength; a++)
        {
            AllPotentialAlerts[a].SleepEvent();
        }
    }

    /// <summary>
    /// Raises each inactive Building alert whose BuildingID matches the building just constructed,
    /// subject to the one-time and wait-for-another-alert rules. Unlike the other event handlers
    /// here, it does not skip alerts whose prerequisite alert is still active.
    /// </summary>
    public void OnConstructEvent(int BuildingID)
    {
        for(int a = 0; a < AlertLength; a++)
        {
           if(AllPotentialAlerts[a].AlertCondition != Alert.alertCondition.Building)
            {
                continue;
            }
            if(AllPotentialAlerts[a].AlertActive)
            {
                continue;
            }
			if (AllPotentialAlerts[a].OneTimeAlert && AllPotentialAlerts[a].AlertActivationAmount >= 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActivationAmount < 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].BuildingID == BuildingID)
            {
                ActivateAlert(a);
            }
        }
    }

    /// <summary>
    /// Raises Chicken Hatch alerts whose ChickenRarity matches the rarity of the hatched chicken,
    /// looked up by ChickenID in chickenHandler.Chickens.
    /// </summary>
    public void OnChickenHatchEvent(int ChickenID)
    {
        for(int a = 0; a < AlertLength; a++)
        {
            if(AllPotentialAlerts[a].AlertCondition != Alert.alertCondition.ChickenHatch)
            {
                continue;
            }
            if(AllPotentialAlerts[a].AlertActive)
            {
                continue;
            }
			if (AllPotentialAlerts[a].OneTimeAlert && AllPotentialAlerts[a].AlertActivationAmount >= 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActivationAmount < 1)
			{
				continue;
			}
			// Besides having fired once, the prerequisite alert must also be gone before this one
			// can be raised, so chained alerts appear one after another.
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActive)
			{
				continue;
			}
            if(AllPotentialAlerts[a].ChickenRarity == chickenHandler.Chickens[ChickenID].Rarity)
            {
                ActivateAlert(a);
            }
        }
    }

	/// <summary>
	/// Raises the alerts tied to the start of the pumpkin event, whose popup offers Start and
	/// Dismiss buttons.
	/// </summary>
	public void OnPumpkinSmashStartEvent(EventData eData)
	{
		for (int a = 0; a < AlertLength; a++)
		{
			if (AllPotentialAlerts[a].AlertCondition != Alert.alertCondition.SpecificEvent)
			{
				continue;
			}
			if (AllPotentialAlerts[a].SpecificEventType != Alert.specificEventType.PumpkinSmashStart)
			{
				continue;
			}
			if (AllPotentialAlerts[a].AlertActive)
			{
				continue;
			}
			if (AllPotentialAlerts[a].OneTimeAlert && AllPotentialAlerts[a].AlertActivationAmount >= 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActivationAmount < 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActive)
			{
				continue;
			}
			
			
			// Stored before ActivateAlert so that an instant display already sees this event's
			// data.
			pumpkinEData = eData;
			ActivateAlert(a);
		}
	}
	/// <summary>
	/// Raises the alerts tied to the end of the pumpkin event and keeps the results, which
	/// DisplayAlert turns into the reward text and reward payout.
	/// </summary>
	public void OnPumpkinSmashEndEvent(EventResults eResults)
	{
		Debug.Log("Pumpkin Smash End Event Triggered");
		for (int a = 0; a < AlertLength; a++)
		{
			if (AllPotentialAlerts[a].AlertCondition != Alert.alertCondition.SpecificEvent)
			{
				continue;
			}
			if (AllPotentialAlerts[a].SpecificEventType != Alert.specificEventType.PumpkingSmashEnd)
			{
				continue;
			}
			if (AllPotentialAlerts[a].AlertActive)
			{
				continue;
			}
			if (AllPotentialAlerts[a].OneTimeAlert && AllPotentialAlerts[a].AlertActivationAmount >= 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActivationAmount < 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActive)
			{
				continue;
			}
			
			
			// Results must be stored before ActivateAlert, because an InstantAlert is displayed
			// within that call and reads pumpkinEResults.
			pumpkinEResults = eResults;
			ActivateAlert(a);
		}
	}

	/// <summary>
	/// Raises Farm Level Up alerts whose NeededFarmLevel is at or below the new level; for example,
	/// reaching level 3 makes alerts that need levels 1 to 3 eligible.
	/// </summary>
	public void OnFarmLevelEvent(int FarmLevel) {
		for (int a = 0; a < AlertLength; a++)
		{
			if (AllPotentialAlerts[a].AlertCondition != Alert.alertCondition.FarmLevelUp)
			{
				continue;
			}
			if (AllPotentialAlerts[a].AlertActive)
			{
				continue;
			}
			if (AllPotentialAlerts[a].OneTimeAlert && AllPotentialAlerts[a].AlertActivationAmount >= 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActivationAmount < 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActive)
			{
				continue;
			}
			if (FarmLevel >= AllPotentialAlerts[a].NeededFarmLevel)
			{
				ActivateAlert(a);
			}
		}
	}

	/// <summary>
	/// Raises Chicken About To Leave alerts and records the chicken's name for the popup text.
	/// </summary>
	public void OnChickenAboutToLeave(string chickenName)
	{
		for (int a = 0; a < AlertLength; a++)
		{
			if (AllPotentialAlerts[a].AlertCondition != Alert.alertCondition.ChickenAboutToLeave)
			{
				continue;
			}
			if (AllPotentialAlerts[a].AlertActive)
			{
				continue;
			}
			if (AllPotentialAlerts[a].OneTimeAlert && AllPotentialAlerts[a].AlertActivationAmount >= 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActivationAmount < 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActive)
			{
				continue;
			}

			// Set before ActivateAlert because an instant display builds its text from this field
			// during that call.
			chickenLeavingName = chickenName;

			ActivateAlert(a);
		}
	}

	/// <summary>
	/// Raises Chicken Left alerts and records the departed chicken's name for the popup text.
	/// </summary>
	public void OnChickenLeft(string ChickenName)
	{
		for (int a = 0; a < AlertLength; a++)
		{
			if (AllPotentialAlerts[a].AlertCondition != Alert.alertCondition.ChickenLeft)
			{
				continue;
			}
			if (AllPotentialAlerts[a].AlertActive)
			{
				continue;
			}
			if (AllPotentialAlerts[a].OneTimeAlert && AllPotentialAlerts[a].AlertActivationAmount >= 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActivationAmount < 1)
			{
				continue;
			}
			if (AllPotentialAlerts[a].WaitForAnotherAlert && AllPotentialAlerts[AllPotentialAlerts[a].OtherAlertID].AlertActive)
			{
				continue;
			}

			chickenLeftName = ChickenName;

			ActivateAlert(a);
		}
	}

    /// <summary>
    /// Shows each category's side counter with its count when that list is non-empty and hides it
    /// otherwise. This is why the Open methods can safely take element zero of a list whose counter
    /// the player can press.
    /// </summary>
    public void UpdateAlertHolder()
    {
        if(CurrentAlerts.Count <= 0)
        {
            ImportantAlertSideUI.SetActive(false);
            TipsAlertSideUI.SetActive(false);
            InfoAlertSideUI.SetActive(false);
            return;
        }
        if(ImportantAlerts.Count > 0)
        {
            ImportantAlertSideUI.SetActive(true);
            ImportantAlertAmountUI.text = ImportantAlerts.Count.ToString();
        }
        else
        {
            ImportantAlertSideUI.SetActive(false);
        }
        if (TipsAlerts.Count > 0)
        {
            TipsAlertSideUI.SetActive(true);
            TipsAlertAmountUI.text = TipsAlerts.Count.ToString();
        }
        else
        {
            TipsAlertSideUI.SetActive(false);
        }
        if (InfoAlerts.Count > 0)
        {
            InfoAlertSideUI.SetActive(true);
            InfoAlertAmountUI.text = InfoAlerts.Count.ToString();
        }
        else
        {
            InfoAlertSideUI.SetActive(false);
        }
    }

   /// <summary>
   /// Looks the alert up by its index in AllPotentialAlerts and shows it.
   /// </summary>
   public void DisplayAlert(int toDisplayID)
   {
       DisplayAlert(AllPotentialAlerts[toDisplayID]);
   }

   /// <summary>
   /// Fills and opens the popup for one alert. It resets the navigation buttons and panels, shows
   /// the panel for the alert's type, and records the alert's position in its category list. Next
   /// is shown only if a later entry exists, and Prev only if an earlier one does. For example,
   /// with three tips showing the second, both buttons show; showing the third, only Prev shows.
   /// Nothing is shown while the tutorial runs.
   /// </summary>
   public void DisplayAlert(Alert theAlert)
   {
        if (tutorialHandler.gameObject.activeSelf && tutorialHandler.InTutorial)
        {
            return;
        }
		// Makes the alert pop up sound
		AudioManager.instance.PlayUISound(0);
        AlertPopupPrevButton.SetActive(false);
        AlertPopupNextButton.SetActive(false);
        TipsAlertPopupUI.SetActive(false);
        InfoAlertPopupUI.SetActive(false);
        ImportantAlertPopupUI.SetActive(false);
        switch (theAlert.AlertType)
        {
            case Alert.alertType.Important:
                ImportantAlertPopupUI.SetActive(true);
                // WarningAlert is never in ImportantAlerts, so the paging setup is skipped and the
                // panel shows without Next or Prev.
                if(theAlert == WarningAlert)
                {
                    break;
                }
                PopupAlertSectionID = ImportantAlerts.IndexOf(theAlert);
                if (ImportantAlerts.Count > 1)
                {
                    if (PopupAlertSectionID + 1 < ImportantAlerts.Count)
                    {
                        AlertPopupNextButton.SetActive(true);
                    }
                    if (PopupAlertSectionID - 1 >= 0)
                    {
                        AlertPopupPrevButton.SetActive(true);
                    }
                }
                break;
            case Alert.alertType.Tip:
                TipsAlertPopupUI.SetActive(true);
                PopupAlertSectionID = TipsAlerts.IndexOf(theAlert);
                if (TipsAlerts.Count > 1)
                {
                    if (PopupAlertSectionID + 1 < TipsAlerts.Count)
                    {
                        AlertPopupNextButton.SetActive(true);
                    }
                    if (PopupAlertSectionID - 1 >= 0)
                    {
                        AlertPopupPrevButton.SetActive(true);
                    }
                }
                break;
            case Alert.alertType.Info:
                InfoAlertPopupUI.SetActive(true);
                PopupAlertSectionID = InfoAlerts.IndexOf(theAlert);
                if (InfoAlerts.Count > 1)
                {
                    if (PopupAlertSectionID + 1 < InfoAlerts.Count)
                    {
                        AlertPopupNextButton.SetActive(true);
                    }
                    if (PopupAlertSectionID - 1 >= 0)
                    {
                        AlertPopupPrevButton.SetActive(true);
                    }
                }
                break;
            case Alert.alertType.Warning:
                ImportantAlertPopupUI.SetActive(true);
                break;
            default:
                break;
        }
        // Recorded so later button handlers can find this alert again in AllPotentialAlerts.
        PopupAlertID = theAlert.AlertID;
        AlertNameUI.text = theAlert.AlertName;
        AlertContentsUI.text = theAlert.AlertContent;

		if(theAlert.AlertCondition == Alert.alertCondition.SpecificEvent)
		{
			// The pumpkin start popup replaces Accept with Start and Dismiss event buttons.
			if(theAlert.SpecificEventType == Alert.specificEventType.PumpkinSmashStart)
			{
				AlertAcceptButton.SetActive(false);
				AlertStartEventButton.SetActive(true);
				AlertDismissEventButton.SetActive(true);
			}

			if(theAlert.SpecificEventType == Alert.specificEventType.PumpkingSmashEnd)
			{
				AlertStartEventButton.SetActive(false);
				AlertDismissEventButton.SetActive(false);
				AlertAcceptButton.SetActive(true);

				// The reward is score times 50 times one more than the farm level. For example, a
				// score of 12 at farm level 2 gives 12 × 50 × 3 = 1800, and the same amount is
				// shown and paid.
				AlertContentsUI.text = string.Format("You got {0} score! We're rewarding you with {1}!", pumpkinEResults.score, GameController.FormatNumber(pumpkinEResults.score * (50 * (1 + farmBoundsHandler.CurrentFarmLevel))));

				// Listeners are cleared first so that showing this alert again does not stack
				// extra payouts; the added delegate reads pumpkinEResults when it runs, not when
				// it is added.
				theAlert.DismissEvent.RemoveAllListeners();
				theAlert.DismissEvent.AddListener(delegate { gameController.AddCash(pumpkinEResults.score * (50 * (1 + farmBoundsHandler.CurrentFarmLevel))); });
			}
		}
		else if (theAlert.AlertCondition == Alert.alertCondition.ChickenAboutToLeave)
		{
			AlertAcceptButton.SetActive(true);
			AlertStartEventButton.SetActive(false);
			AlertDismissEventButton.SetActive(false);

			AlertContentsUI.text = string.Format("{0} is about to leave your farm! Get your happiness above -10 to stop her leaving!", chickenLeavingName);
		}
		else if (theAlert.AlertCondition == Alert.alertCondition.ChickenLeft)
		{
			AlertAcceptButton.SetActive(true);
			AlertStartEventButton.SetActive(false);
			AlertDismissEventButton.SetActive(false);

			AlertContentsUI.text = string.Format("{0} has left your farm! Get your happiness above -10 to stop more chickens leaving!", chickenLeftName);
		}
		else
		{
			// Restores the plain Accept layout only when a previous pumpkin start popup has left
			// it hidden.
			if(!AlertAcceptButton.activeSelf)
			{
				AlertStartEventButton.SetActive(false);
				AlertDismissEventButton.SetActive(false);
				AlertAcceptButton.SetActive(true);
			}
		}

        AlertPopup.gameObject.SetActive(true);
   }

   /// <summary>
   /// Closes the popup with a click sound. If the shared warning is raised, only the warning is
   /// cleared. Otherwise the shown alert is deactivated when it is active and marked
   /// RemoveAfterDismiss, which also removes it from the lists and lowers its counter.
   /// </summary>
   public void DismissAlert()
   {
		AudioManager.instance.PlayUISound(0);

       AlertPopup.gameObject.SetActive(false);
       if(WarningAlert.AlertActive)
       {
           WarningAlert.DeactivateAlert();
       }
       else if(!WarningAlert.AlertActive && AllPotentialAlerts[PopupAlertID].AlertActive && AllPotentialAlerts[PopupAlertID].RemoveAfterDismiss)
       {
           DeactivateAlert(PopupAlertID);
       }

       ViewingFromManualPress = false;
   }

    

    /// <summary>
    /// Steps to the next alert in the shown alert's category list, or closes the popup if the shown
    /// alert is the last one.
    /// </summary>
    public void NextAlert()
    {
        switch (AllPotentialAlerts[PopupAlertID].AlertType)
        {
            case Alert.alertType.Important:
                if(PopupAlertSectionID + 1 >= ImportantAlerts.Count)
                {
                    DismissAlert();
                }
                else
                {
                    DisplayAlert(ImportantAlerts[PopupAlertSectionID + 1].AlertID);
                }
                break;
            case Alert.alertType.Tip:
                if (PopupAlertSectionID + 1 >= TipsAlerts.Count)
                {
                    DismissAlert();
                }
                else
                {
                    DisplayAlert(TipsAlerts[PopupAlertSectionID + 1].AlertID);
                }
                break;
            case Alert.alertType.Info:
                if (PopupAlertSectionID + 1 >= InfoAlerts.Count)
                {
                    DismissAlert();
                }
                else
                {
                    DisplayAlert(InfoAlerts[PopupAlertSectionID + 1].AlertID);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Steps back one entry in the category list. It needs PopupAlertSectionID to be at least 1,
    /// which DisplayAlert ensures by showing Prev only in that case.
    /// </summary>
    public void PrevAlert()
    {
        switch (AllPotentialAlerts[PopupAlertID].AlertType)
        {
            case Alert.alertType.Important:
                    DisplayAlert(ImportantAlerts[PopupAlertSectionID - 1].AlertID);
                break;
            case Alert.alertType.Tip:
                    DisplayAlert(TipsAlerts[PopupAlertSectionID - 1].AlertID);
                break;
            case Alert.alertType.Info:
                    DisplayAlert(InfoAlerts[PopupAlertSectionID - 1].AlertID);
                break;
            default:
                break;
        }
    }

   /// <summary>
   /// The Open methods show the first alert of a category from its side counter; each expects its
   /// list to be non-empty.
   /// </summary>
   public void OpenImportantAlerts()
   {
        ViewingFromManualPress = true;
       DisplayAlert(ImportantAlerts[0].AlertID);
   }
   public void OpenTipsAlerts()
   {
        ViewingFromManualPress = true;
        DisplayAlert(TipsAlerts[0].AlertID);
   }
   public void OpenInfoAlerts()
   {
        ViewingFromManualPress = true;
        DisplayAlert(InfoAlerts[0].AlertID);
   }

	//Saving Methods
	public void SaveAlerts()
    {
        // Copies live state into AlertSaves position by position, so both arrays must be the same
        // length and in the same order.
        for (int a = 0; a < AlertSaves.Length; a++)
        {
            AlertSaves[a].AlertActive = AllPotentialAlerts[a].AlertActive;
            AlertSaves[a].AlertActivationAmount = AllPotentialAlerts[a].AlertActivationAmount;
        }
    }

    /// <summary>
    /// Rebuilds the raised alerts from saved data. The lists are cleared and the saved array is
    /// taken over as AlertSaves. Each alert's activation count is restored by AlertID, and
    /// saved-active alerts are re-raised through ActivateAlert. Instant alerts therefore pop up
    /// again, and during the tutorial nothing is re-raised.
    /// </summary>
    public void LoadAlerts(UserData data)
    {
        CurrentAlerts.Clear();
        ImportantAlerts.Clear();
        TipsAlerts.Clear();
        InfoAlerts.Clear();
        AlertSaves = data.iUser.alertSaves;
        for(int a = 0; a < AlertSaves.Length; a++)
        {
            // The count is restored before ActivateAlert so that the call starts from the saved
            // value.
            AllPotentialAlerts[AlertSaves[a].AlertID].AlertActivationAmount = AlertSaves[a].AlertActivationAmount;
            if(AlertSaves[a].AlertActive)
            {
                ActivateAlert(AlertSaves[a].AlertID);
            }
        }
    }

	//Alert Buttons
	public void StartPumpkinEvent()
	{
		DeactivateAlert(PopupAlertID);
		AudioManager.instance.PlayUISound(0);
		AlertPopup.gameObject.SetActive(false);
		ViewingFromManualPress = false;
		GlobalEventManager.instance.PlayerBegunEvent(PumpkinAttackEvent.instance);
	}

	/// <summary>
	/// Inspector button that shows the pumpkin event info panel directly.
	/// </summary>
	[Button]
	public void TEMPStartPumpkin()
	{
		GlobalEventManager.instance.DisplayEventInfo(PumpkinAttackEvent.instance);
	}

	/// <summary>
	/// Inspector button that rebuilds AlertSaves with one entry per alert, copying each alert's ID,
	/// active flag and activation count.
	/// </summary>
	[Button]
	public void SetupAlertSaves()
	{
		AlertSaves = new AlertSave[AllPotentialAlerts.Length];
		for (int a = 0; a < AllPotentialAlerts.Length; a++)
		{
			AlertSaves[a] = new AlertSave();
			AlertSaves[a].AlertActive = AllPotentialAlerts[a].AlertActive;
			AlertSaves[a].AlertID = AllPotentialAlerts[a].AlertID;
			AlertSaves[a].AlertActivationAmount = AllPotentialAlerts[a].AlertActivationAmount;
		}
	}
}

/// <summary>
/// Serializable per-alert save record; AlertID links it back to its entry in AllPotentialAlerts.
/// </summary>
[System.Serializable]
public class AlertSave
{
    public int AlertID;
    public bool AlertActive;
    public int AlertActivationAmount;
}
