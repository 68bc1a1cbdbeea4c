using UnityEngine;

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

        Node n = Grid.instance.GetClosestWalkableNode(Grid.instance.NodeFromWorldPoint(pos));
        return n != null ? new Vector3(n.PosX, 0, n.PosZ) : pos;
    }

    /// <summary>
    /// Every dancer (two or more) is in its place
    /// </summary>
    public bool EveryoneReady()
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

    protected override bool StartEvent()
    {
        if (!RegisterFreeAI(minDancers))
        {
            return false;
        }
        useBox = Random.Range(0, 2) == 0;

        // The floor is where the lead dancer stands
        Node n = Grid.instance.GetClosestWalkableNode(Grid.instance.NodeFromWorldPoint(registeredAI[0].myTransform.position));
        hasLocation = n != null;
        if (hasLocation)
        {
            centre = new Vector3(n.PosX, 0, n.PosZ);
        }

        if (!GroupRegisteredAI(DanceState.instace))
        {
            hasLocation = false;
            return false;
        }
        return true;
    }

    public override void TickEvent()
    {
        TickRegisteredAI(danceTime);
    }

    protected override void FinishEvent()
    {
        dancing = false;
        hasLocation = false;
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
