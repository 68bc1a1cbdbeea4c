using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A conga line: free chickens on the farm line up behind a leader, each following the one ahead of it
/// (<see cref="CongaState"/>), until the event's time is up or the line falls apart.
/// A chicken that picks the conga while one is on joins the end of the line.
/// </summary>
public class CongaEvent : ChickenEventBase
{
    #region Variables
    public static CongaEvent instance = new CongaEvent();

    private int minInLine = 3;
    private int maxInLine = 8;
    /// <summary>
    /// How long the conga goes on when its data doesn't say
    /// </summary>
    private float congaTime = 30f;
    #endregion

    public CongaEvent() : base()
    {
        nameID = "Conga";
    }

    #region Methods

    /// <summary>
    /// The chicken ahead of this one in the line, null for the leader. A chicken not in the line joins its end.
    /// </summary>
    public ChickenAI GetBuddy(ChickenAI ai)
    {
        int index = registeredAI.IndexOf(ai);

        if (index == -1)
        {
            if (registeredAI.Count == 0 || !RegisterAI(ai))
            {
                return null;
            }
            GroupManagement.RequestJoinGroup(ai, registeredAI[registeredAI.Count - 2], 100);
            index = registeredAI.Count - 1;
        }

        return index > 0 ? registeredAI[index - 1] : null;
    }

    protected override bool CanAIRegister(ChickenAI ai)
    {
        return isActive && registeredAI.Count < maxInLine && ai.gameObject.activeInHierarchy;
    }

    protected override bool StartEvent()
    {
        List<ChickenAI> free = new List<ChickenAI>();
        for (int i = 0; i < AIManager.activeOnFarm.Count; i++)
        {
            if (!AIManager.activeOnFarm[i].IsBusy())
            {
                free.Add(AIManager.activeOnFarm[i]);
            }
        }

        if (free.Count < minInLine)
        {
            return false;
        }

        isActive = true;

        // A random leader, the others in a random order behind it
        while (free.Count > 0 && registeredAI.Count < maxInLine)
        {
            int r = Random.Range(0, free.Count);
            RegisterAI(free[r]);
            free.RemoveAt(r);
        }

        // The first leads
        GroupManagement.ForceMakeGroup(registeredAI.ToArray());

        ChickenAI[] line = registeredAI.ToArray();
        for (int i = 0; i < line.Length; i++)
        {
            line[i].ChangeState(CongaState.instance);

            // It couldn't drop what it was doing
            if (!line[i].IsBusy())
            {
                UnRegisterAI(line[i]);
            }
        }

        if (registeredAI.Count < 2)
        {
            isActive = false;
            return false;
        }
        return true;
    }

    public override void TickEvent()
    {
        if (!isActive)
        {
            return;
        }

        // Chickens gone into the coop or off the farm drop out
        for (int i = registeredAI.Count - 1; i >= 0; i--)
        {
            if (registeredAI[i] == null || !registeredAI[i].gameObject.activeInHierarchy)
            {
                registeredAI.RemoveAt(i);
            }
        }

        float time = data != null && data.eventTime > 0 ? data.eventTime : congaTime;
        if (registeredAI.Count < 2 || TimeOfDay.TotalTimeInSeconds - timeBegun > time)
        {
            EndEvent();
            return;
        }

        // Close the gaps: the first leads, every other follows the one now ahead of it
        if (!registeredAI[0].MyGroup.isLeader && registeredAI[0].MyGroup.ThisAIsGroup() != null)
        {
            GroupManagement.ChangeLeader(registeredAI[0].MyGroup.ThisAIsGroup(), registeredAI[0].MyGroup);
        }
        for (int i = 0; i < registeredAI.Count; i++)
        {
            registeredAI[i].buddyChicken = i > 0 ? registeredAI[i - 1] : null;
        }
    }

    protected override void FinishEvent()
    {
        _results = new EventResults(registeredAI.Count);
        base.FinishEvent();
    }
    #endregion
}
