using System.Collections.Generic;
using UnityEngine;

public abstract class ChickenEventBase
{
    //Every event made, so the GlobalEventManager can tick the running ones
    public static List<ChickenEventBase> AllEvents = new List<ChickenEventBase>();

    protected string nameID;
    protected bool isActive;
    //When we last ended (0 = never)
    protected float timeEnd;
    protected float timeBegun;
    protected EventResults _results;
    protected EventData data;
    protected List<ChickenAI> registeredAI = new List<ChickenAI>();
    //The most chickens that may take part
    protected int maxAI = 8;

    public delegate void EventStartedDelegate(EventData data);
    public delegate void EventEndedDelegate(EventResults results);
    public event EventStartedDelegate EventStarted;
    public event EventEndedDelegate EventEnded;

    public ChickenEventBase()
    {
        AllEvents.Add(this);
    }

    public string NameID
    {
        get
        {
            return nameID;
        }
    }

    public bool IsActive()
    {
        return isActive;
    }

    //Seconds since this event last ended
    public float TimeSinceEnd()
    {
        return TimeOfDay.TotalTimeInSeconds - timeEnd;
    }

    //Starts the event with its data (its time), returns false if it is running or refuses to start
    public bool BeginEvent(EventData eventData)
    {
        if (isActive)
            return false;

        data = eventData != null ? eventData : new EventData();
        _results = null;
        registeredAI.Clear();

        if (!StartEvent())
            return false;

        isActive = true;
        timeBegun = TimeOfDay.TotalTimeInSeconds;

        return true;
    }

    //The event is put to the player, who may begin it (EventStarted: the pumpkin attack's alert with its Start button)
    public void OfferEvent(EventData eventData)
    {
        if (EventStarted != null)
            EventStarted(eventData);
    }

    //A chicken asks to take part
    public bool RegisterAI(ChickenAI ai)
    {
        if (!isActive || registeredAI.Contains(ai) || !CanAIRegister(ai))
            return false;

        registeredAI.Add(ai);
        return true;
    }

    public void UnRegisterAI(ChickenAI ai)
    {
        registeredAI.Remove(ai);
    }

    public void EndEvent()
    {
        if (!isActive)
            return;

        FinishEvent();
    }

    //Ends the event once its time is up (an eventTime of 0 has no limit)
    public virtual void TickEvent()
    {
        if (!isActive)
            return;

        if (data.eventTime > 0 && TimeOfDay.TotalTimeInSeconds - timeBegun > data.eventTime)
        {
            EndEvent();
        }
    }

    //While there is room, for a chicken out on the farm
    protected virtual bool CanAIRegister(ChickenAI ai)
    {
        return registeredAI.Count < maxAI && ai.gameObject.activeInHierarchy;
    }

    //Everyone taking part is there (and there is someone)
    protected virtual bool IsEveryOneReady()
    {
        return registeredAI.Count > 0;
    }

    protected abstract bool StartEvent();

    //Up to maxAI of the free chickens on the farm take part, in a random order; false if fewer than min are free
    protected bool RegisterFreeAI(int min)
    {
        List<ChickenAI> free = new List<ChickenAI>();
        for (int i = 0; i < AIManager.activeOnFarm.Count; i++)
        {
            if (!AIManager.activeOnFarm[i].IsBusy())
                free.Add(AIManager.activeOnFarm[i]);
        }

        if (free.Count < min)
            return false;

        isActive = true;
        while (free.Count > 0 && registeredAI.Count < maxAI)
        {
            int r = Random.Range(0, free.Count);
            RegisterAI(free[r]);
            free.RemoveAt(r);
        }
        return true;
    }

    //Those taking part make a group (the first leads) and go into the state; one that couldn't drop what it was doing
    //drops out. False, and the event off, if fewer than two are left
    protected bool GroupRegisteredAI(IState state)
    {
        GroupManagement.ForceMakeGroup(registeredAI.ToArray());

        ChickenAI[] group = registeredAI.ToArray();
        for (int i = 0; i < group.Length; i++)
        {
            group[i].ChangeState(state);
            if (!group[i].IsBusy())
                UnRegisterAI(group[i]);
        }

        isActive = registeredAI.Count >= 2;
        return isActive;
    }

    //Chickens gone into a coop or off the farm drop out; the event ends when fewer than two are left or its time
    //(its data's, else defaultTime) is up. False when it is not on
    protected bool TickRegisteredAI(float defaultTime)
    {
        if (!isActive)
            return false;

        registeredAI.RemoveAll(ai => ai == null || !ai.gameObject.activeInHierarchy);

        float time = data.eventTime > 0 ? data.eventTime : defaultTime;
        if (registeredAI.Count < 2 || TimeOfDay.TotalTimeInSeconds - timeBegun > time)
        {
            EndEvent();
            return false;
        }
        return true;
    }

    protected virtual void FinishEvent()
    {
        isActive = false;
        timeEnd = TimeOfDay.TotalTimeInSeconds;

        //Unless the event keeps its own score: how many took part
        if (_results == null)
            _results = new EventResults(registeredAI.Count);
        registeredAI.Clear();

        if (EventEnded != null)
            EventEnded(_results);
    }
}
