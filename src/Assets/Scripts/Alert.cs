/*
 * Holds one alert's settings and runtime state: the condition that fires it, the amounts that
 * condition is compared against, and how the alert shows and is dismissed. Its dismiss event only
 * runs while WakeEvent has woken it.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class Alert
{
    public enum alertType { Important, Tip, Info, Warning };
    public enum alertCondition { Resource, Happiness, ChickenAmount, CashAmount, IncomeAmount, TimeOfDay, Rain, Building, ChickenHatch, SpecificEvent, FarmLevelUp, ChickenAboutToLeave, ChickenLeft };
    public enum specificEventType { PumpkinSmashStart, PumpkingSmashEnd };

    public int AlertID;
    public string AlertName;
    [TextArea()]
    public string AlertContent;
    public alertType AlertType;
    public alertCondition AlertCondition;

    public bool AlertActive;
    [Tooltip("How many times this alert has been activated")]
    public int AlertActivationAmount;

    [Tooltip("Pop up as soon as it activates")]
    public bool InstantAlert;
    [Tooltip("Deactivate by itself once the condition is no longer met")]
    public bool AutomaticDismiss;
    public bool RemoveAfterDismiss;
    public bool OneTimeAlert;
    [Tooltip("Only activate once the alert OtherAlertID has been activated")]
    public bool WaitForAnotherAlert;
    public int OtherAlertID;

    [Tooltip("Activate when beneath the amount, else when above it")]
    public bool BeneathAmount;
    public Building.GiveType ResourceType;
    public int ResourceAmount;
    public int HappinessAmount;
    public int ChickenAmount;
    public long CashAmount;
    public int IncomeAmount;
    public WeatherTimeOfDayProperties.Time Time;
    public int BuildingID;
    public Chicken.ChickenRarity ChickenRarity;
    public specificEventType SpecificEventType;
    public int NeededFarmLevel;

    [Tooltip("Run when the alert is dismissed, while the manager has it awake")]
    public UnityEvent DismissEvent = new UnityEvent();
    /// <summary>
    /// WakeEvent sets this and SleepEvent clears it; DismissEvent only runs while it is true.
    /// </summary>
    bool eventAwake;

    public void ActivateAlert()
    {
        AlertActive = true;
        // Counts every activation, even one made while the alert is already active.
        AlertActivationAmount++;
    }

    public void DeactivateAlert()
    {
        AlertActive = false;

        // Deactivating always clears AlertActive, but the event fires only between WakeEvent and
        // SleepEvent.
        if (eventAwake)
            DismissEvent.Invoke();
    }

    public void WakeEvent()
    {
        eventAwake = true;
    }

    public void SleepEvent()
    {
        eventAwake = false;
        // RemoveAllListeners drops listeners added in code; ones set up in the Inspector remain.
        DismissEvent.RemoveAllListeners();
    }
}
