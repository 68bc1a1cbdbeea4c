using System.Collections.Generic;

// Base of the farm's events (pumpkin attack, fox, conga, dance): start, chickens taking part, tick, end and results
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

        if (data != null && data.eventTime > 0 && TimeOfDay.TotalTimeInSeconds - timeBegun > data.eventTime)
        {
            EndEvent();
        }
    }

    protected virtual bool CanAIRegister(ChickenAI ai)
    {
        return isActive;
    }

    //Everyone taking part is there (and there is someone)
    protected virtual bool IsEveryOneReady()
    {
        return registeredAI.Count > 0;
    }

    protected virtual bool StartEvent()
    {
        isActive = true;
        return true;
    }

    protected virtual void FinishEvent()
    {
        isActive = false;
        timeEnd = TimeOfDay.TotalTimeInSeconds;
        registeredAI.Clear();

        if (_results == null)
            _results = new EventResults(0);

        if (EventEnded != null)
            EventEnded(_results);
    }
}
