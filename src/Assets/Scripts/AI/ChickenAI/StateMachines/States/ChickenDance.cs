using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dance party: free chickens gather around a lead dancer (<see cref="DanceState"/>), in a ring with the leader
/// in the middle (the lead changes hands now and then), or in rows behind it for a line dance (useBox).
/// Once everyone is in place the leader starts the dance and the others join in on the beat.
/// A chicken that picks the dance while one is on joins it.
/// </summary>
public class ChickenDance : ChickenEventBase
{
    #region Variables
    public static ChickenDance instance = new ChickenDance();

    /// <summary>
    /// The middle of the dance floor is picked
    /// </summary>
    public bool hasLocation;
    /// <summary>
    /// Everyone got there and the leader began the dance
    /// </summary>
    public bool dancing;
    /// <summary>
    /// Rows behind the leader (a line dance) rather than a ring around it
    /// </summary>
    public bool useBox;

    private Vector3 centre;
    private float danceStart;

    private int minDancers = 3;
    private int maxDancers = 8;
    private float danceTime = 30f;
    private float ringRadius = 1.75f;
    private float rowSpacing = 1.25f;
    private float beatLength = 0.5f;
    #endregion

    public ChickenDance() : base()
    {
        nameID = "ChickenDance";
    }

    #region Methods

    /// <summary>
    /// Where this dancer should stand: the leader in the middle, the others around it (or behind it), on walkable ground
    /// </summary>
    public Vector3 GetDancePosition(ChickenAI ai)
    {
        ChickenAI leader = Leader();

        // A chicken that picks the dance while one is on joins in
        if (leader != null && !registeredAI.Contains(ai) && RegisterAI(ai))
        {
            GroupManagement.RequestJoinGroup(ai, leader, 100);
        }
        Vector3 middle = hasLocation ? centre : (leader != null ? leader.myTransform.position : ai.myTransform.position);

        if (leader == null || leader == ai)
        {
            return middle;
        }

        int slot = 0;
        for (int i = 0; i < registeredAI.Count; i++)
        {
            if (registeredAI[i] == ai)
            {
                break;
            }
            if (registeredAI[i] != leader)
            {
                slot++;
            }
        }

        Vector3 pos;
        if (useBox)
        {
            pos = middle + new Vector3((slot % 3 - 1) * rowSpacing, 0, -(slot / 3 + 1) * rowSpacing);
        }
        else
        {
            double angle = slot * 2 * System.Math.PI / Mathf.Max(1, registeredAI.Count - 1);
            pos = middle + new Vector3((float)System.Math.Cos(angle), 0, (float)System.Math.Sin(angle)) * ringRadius;
        }

        Node n = Grid.instance.NodeFromWorldPoint(pos);
        if (n != null && !n.walkable)
        {
            n = Grid.instance.GetClosestWalkableNode(n);
        }
        return n != null ? new Vector3(n.PosX, 0, n.PosZ) : pos;
    }

    public bool EveryoneReady()
    {
        return IsEveryOneReady();
    }

    protected override bool IsEveryOneReady()
    {
        if (registeredAI.Count < 2)
        {
            return false;
        }

        for (int i = 0; i < registeredAI.Count; i++)
        {
            if (!registeredAI[i].AtWantedLocation())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The leader starts the music
    /// </summary>
    public void BeginDance()
    {
        dancing = true;
        danceStart = TimeOfDay.TotalTimeInSeconds;
    }

    /// <summary>
    /// A dancer joins in on the beat so everyone moves together
    /// </summary>
    public bool CheckDanceSync(ChickenAI ai)
    {
        if (!dancing || !registeredAI.Contains(ai))
        {
            return false;
        }

        float intoBeat = (TimeOfDay.TotalTimeInSeconds - danceStart) % beatLength;
        return intoBeat < Time.deltaTime;
    }

    protected override bool CanAIRegister(ChickenAI ai)
    {
        return isActive && registeredAI.Count < maxDancers && ai.gameObject.activeInHierarchy;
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

        if (free.Count < minDancers)
        {
            return false;
        }

        isActive = true;
        dancing = false;
        useBox = Random.Range(0, 2) == 0;

        while (free.Count > 0 && registeredAI.Count < maxDancers)
        {
            int r = Random.Range(0, free.Count);
            RegisterAI(free[r]);
            free.RemoveAt(r);
        }

        // The floor is where the lead dancer stands
        Node n = Grid.instance.NodeFromWorldPoint(registeredAI[0].myTransform.position);
        if (n != null && !n.walkable)
        {
            n = Grid.instance.GetClosestWalkableNode(n);
        }
        hasLocation = n != null;
        if (hasLocation)
        {
            centre = new Vector3(n.PosX, 0, n.PosZ);
        }

        // The first leads
        GroupManagement.ForceMakeGroup(registeredAI.ToArray());

        ChickenAI[] dancers = registeredAI.ToArray();
        for (int i = 0; i < dancers.Length; i++)
        {
            dancers[i].ChangeState(DanceState.instace);

            if (!dancers[i].IsBusy())
            {
                UnRegisterAI(dancers[i]);
            }
        }

        if (registeredAI.Count < 2)
        {
            isActive = false;
            hasLocation = false;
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

        for (int i = registeredAI.Count - 1; i >= 0; i--)
        {
            if (registeredAI[i] == null || !registeredAI[i].gameObject.activeInHierarchy)
            {
                registeredAI.RemoveAt(i);
            }
        }

        float time = data != null && data.eventTime > 0 ? data.eventTime : danceTime;
        if (registeredAI.Count < 2 || TimeOfDay.TotalTimeInSeconds - timeBegun > time)
        {
            EndEvent();
        }
    }

    protected override void FinishEvent()
    {
        dancing = false;
        hasLocation = false;
        useBox = false;
        _results = new EventResults(registeredAI.Count);
        base.FinishEvent();
    }

    /// <summary>
    /// The dancer leading the group
    /// </summary>
    private ChickenAI Leader()
    {
        for (int i = 0; i < registeredAI.Count; i++)
        {
            if (registeredAI[i].MyGroup.isLeader)
            {
                return registeredAI[i];
            }
        }
        return registeredAI.Count > 0 ? registeredAI[0] : null;
    }
    #endregion
}
