using System;
using UnityEngine;

public class GlobalEventManager : MonoBehaviour
{
    public static GlobalEventManager instance;

    public GameController gameController;

    public bool isNight;

    [Tooltip("The fox, waiting outside the gate and inactive until the fox event walks it in")]
    public GameObject foxInScene;
    public GameObject PumpkinPrefab;

    [Tooltip("What the info panel shows for an event and the data (time) it runs with, found by the event's name")]
    public EventInfo[] EventInfos;

    [Tooltip("Seconds after a pumpkin attack ends before the next is offered")]
    public float TimeBetweenEvents = 600f;
    [Tooltip("Seconds between the chickens' own events (conga line, dance)")]
    public float TimeBetweenChickenEvents = 120f;

    float lastChickenEvent;

    //The event shown on the info panel, waiting for the player to begin it
    ChickenEventBase pendingEvent;

    void Awake()
    {
        // The last manager to wake becomes the instance.
        instance = this;
    }

    void Update()
    {
        //Tick what is running
        for (int i = 0; i < ChickenEventBase.AllEvents.Count; i++)
        {
            if (ChickenEventBase.AllEvents[i].IsActive())
            {
                ChickenEventBase.AllEvents[i].TickEvent();
            }
        }

        //The rest happens by day, after the tutorial, while no pumpkins attack
        if (isNight || InTutorial() || PumpkinAttackEvent.instance.IsActive())
            return;

        //Offer the pumpkin attack every so often
        if (pendingEvent == null && !FoxAttack.instance.IsActive() && PumpkinAttackEvent.instance.TimeSinceEnd() > TimeBetweenEvents && AIManager.activeOnFarm.Count > 0)
        {
            DisplayEventInfo(PumpkinAttackEvent.instance);
        }

        //Now and then, the chickens get up to something together
        if (!CongaEvent.instance.IsActive() && !ChickenDance.instance.IsActive() && TimeOfDay.TotalTimeInSeconds - lastChickenEvent > TimeBetweenChickenEvents)
        {
            // The timer starts at 0, so the first chicken event comes once total game time passes
            // TimeBetweenChickenEvents.
            lastChickenEvent = TimeOfDay.TotalTimeInSeconds;

            // The integer Range gives 0 or 1, an even chance of either event.
            ChickenEventBase chickenEvent = UnityEngine.Random.Range(0, 2) == 0 ? (ChickenEventBase)CongaEvent.instance : ChickenDance.instance;
            chickenEvent.BeginEvent(DataFor(chickenEvent));
        }
    }

    bool InTutorial()
    {
        return TutorialHandler.instance != null && TutorialHandler.instance.InTutorial;
    }

    #region events

    //The event info panel's button (GameController.BeginEvent): begin what it shows
    public void StartEvent()
    {
        // With nothing pending, the button begins the pumpkin attack.
        PlayerBegunEvent(pendingEvent != null ? pendingEvent : PumpkinAttackEvent.instance);
    }

    //The player chose to begin this event (the panel or an alert's button); the event itself may refuse (tutorial)
    public void PlayerBegunEvent(ChickenEventBase theEvent)
    {
        pendingEvent = null;
        gameController.eventUIParent.SetActive(false);

        //The offer is taken: its alert goes, as the alert's own Start clears it
        if (theEvent == PumpkinAttackEvent.instance)
        {
            Alert[] alerts = AlertManager.instance.AllPotentialAlerts;
            for (int a = 0; a < alerts.Length; a++)
            {
                // Deactivated by its index in AllPotentialAlerts.
                if (alerts[a].AlertCondition == Alert.alertCondition.SpecificEvent && alerts[a].SpecificEventType == Alert.specificEventType.PumpkinSmashStart)
                    AlertManager.instance.DeactivateAlert(a);
            }
        }

        theEvent.BeginEvent(DataFor(theEvent));
    }

    //Shows what the event is about on the event panel, its button begins it; offers it by its alert too
    public void DisplayEventInfo(ChickenEventBase theEvent)
    {
        pendingEvent = theEvent;

        EventInfo info = InfoFor(theEvent);

        // With no EventInfo for the event, its NameID is the title and the description is empty.
        gameController.eventTitle.text = info != null ? info.Title : theEvent.NameID;
        gameController.eventDescription.text = info != null ? info.Description : string.Empty;
        gameController.buttonText.text = "Start!";
        gameController.eventUIParent.SetActive(true);

        theEvent.OfferEvent(DataFor(theEvent));
    }

    public void TutorialFinished()
    {
        //The first attack comes a while after the tutorial, not straight away
        PumpkinAttackEvent.instance.TutorialFinished();
    }

    public GameObject SpawnPumpkin(Vector3 position, Quaternion rotation)
    {
        return Instantiate(PumpkinPrefab, position, rotation);
    }

    EventInfo InfoFor(ChickenEventBase theEvent)
    {
        for (int i = 0; i < EventInfos.Length; i++)
        {
            // The first entry with a matching NameID wins.
            if (EventInfos[i].NameID == theEvent.NameID)
                return EventInfos[i];
        }

        return null;
    }

    EventData DataFor(ChickenEventBase theEvent)
    {
        EventInfo info = InfoFor(theEvent);

        // An event with no entry begins with null data.
        return info != null ? info.Data : null;
    }

    #endregion events

    #region night

    //AIManager: night has fallen, the fox comes
    public void NightTime()
    {
        isNight = true;

        // isNight is set even in the tutorial, so Update still holds back offers.
        if (InTutorial())
            return;

        FoxAttack.instance.BeginEvent(DataFor(FoxAttack.instance));
    }

    //Day again, a fox still about goes home
    public void StopNight()
    {
        isNight = false;

        // foxInScene must be assigned, even when no fox event has run.
        if (foxInScene.activeSelf)
        {
            foxInScene.GetComponent<FoxScript>().ExitFarm();
        }
    }

    #endregion night

    #region taps

    public void FoxSelected(FoxScript fox)
    {
        FoxAttack.instance.FoxSelected(fox);
    }

    //A tapped chicken reacts, in the chicken menu to where it was tapped; while the fox is about it runs to its coop
    public void ChickenSelected(ChickenAI ai, Collider part)
    {
        ai.ChickenTappedInScreen(false);
        // Only a collider named exactly "Feet" counts as the feet; any other part counts as the
        // body.
        if (part.name == "Feet")
            ai.TapFeet();
        else
            ai.TapBod();

        if (FoxAttack.instance.IsActive())
        {
            FoxAttack.instance.ChickenSelected(ai);
        }
    }

    #endregion taps

    [Serializable]
    public class EventInfo
    {
        public string NameID;
        public string Title;
        [TextArea]
        public string Description;
        public EventData Data;
    }
}
