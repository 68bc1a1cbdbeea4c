public class CongaEvent : ChickenEventBase
{
    #region Variables
    public static CongaEvent instance = new CongaEvent();

    private int minInLine = 3;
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

    protected override bool StartEvent()
    {
        // A random leader, the others in a random order behind it
        return RegisterFreeAI(minInLine) && GroupRegisteredAI(CongaState.instance);
    }

    public override void TickEvent()
    {
        if (!TickRegisteredAI(congaTime))
        {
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
    #endregion
}
