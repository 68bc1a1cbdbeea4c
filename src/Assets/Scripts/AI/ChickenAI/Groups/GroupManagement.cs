public static class GroupManagement
{
    #region Methods
    /// <summary>
    /// Ask the group "member" is in if "requesting" can join, with a chanceToJoin (0-100)
    /// </summary>
    public static bool RequestJoinGroup(ChickenAI requesting, ChickenAI member, float chanceToJoin)
    {
        if (requesting == null || member == null || requesting == member)
        {
            return false;
        }

        AIGroup group = member.MyGroup.ThisAIsGroup();

        if (group == null || !group.canAllowMore || !requesting.DiceRoll(chanceToJoin))
        {
            return false;
        }

        JoinGroup(requesting.MyGroup, group);
        return true;
    }

    /// <summary>
    /// Ask "buddy" to start a new group with "requesting", with a chanceToStart (0-100). Both leave the groups they were in.
    /// The requesting chicken leads, unless buddyLeads (then requesting follows the buddy).
    /// </summary>
    public static bool RequestStartGroup(ChickenAI requesting, ChickenAI buddy, float chanceToStart, bool buddyLeads)
    {
        if (requesting == null || buddy == null || requesting == buddy || !requesting.DiceRoll(chanceToStart))
        {
            return false;
        }

        if (buddyLeads)
        {
            MakeGroup(new GroupManager[] { buddy.MyGroup, requesting.MyGroup });
        }
        else
        {
            MakeGroup(new GroupManager[] { requesting.MyGroup, buddy.MyGroup });
        }

        return true;
    }

    /// <summary>
    /// Put these chickens in a new group whatever they were doing, the first leads
    /// </summary>
    public static AIGroup ForceMakeGroup(ChickenAI[] ais)
    {
        GroupManager[] members = new GroupManager[ais.Length];

        for (int i = 0; i < ais.Length; i++)
        {
            members[i] = ais[i] != null ? ais[i].MyGroup : null;
        }

        return MakeGroup(members);
    }

    /// <summary>
    /// Take this AI out of the group. A group that loses its leader gets the next one, a group of one is broken up.
    /// </summary>
    public static void AILeaveGroup(GroupManager ai, AIGroup group)
    {
        if (ai == null)
        {
            return;
        }

        if (ai.myGroup == group)
        {
            ai.myGroup = null;
            ai.isLeader = false;
        }

        if (group == null)
        {
            return;
        }

        group.info.inGroup.Remove(ai);
        group.info.inGroup.RemoveAll(g => g == null);

        if (group.info.inGroup.Count <= 1)
        {
            // No one left to be with
            for (int i = 0; i < group.info.inGroup.Count; i++)
            {
                group.info.inGroup[i].myGroup = null;
                group.info.inGroup[i].isLeader = false;
            }
            group.info.inGroup.Clear();
            group.info.leader = null;
            return;
        }

        if (group.info.leader == ai || group.info.leader == null)
        {
            group.info.leader = null;
            ChangeLeader(group, group.info.inGroup[0]);
        }
    }

    /// <summary>
    /// Make newLeader lead the group, it goes to the front of the line
    /// </summary>
    public static void ChangeLeader(AIGroup group, GroupManager newLeader)
    {
        if (group == null || newLeader == null || !group.info.inGroup.Contains(newLeader))
        {
            return;
        }

        if (group.info.leader != null)
        {
            group.info.leader.isLeader = false;
        }

        group.info.inGroup.Remove(newLeader);
        group.info.inGroup.Insert(0, newLeader);

        group.info.leader = newLeader;
        newLeader.isLeader = true;
    }

    private static AIGroup MakeGroup(GroupManager[] members)
    {
        AIGroup group = new AIGroup();

        for (int i = 0; i < members.Length; i++)
        {
            if (members[i] != null)
            {
                JoinGroup(members[i], group);
            }
        }

        if (group.info.inGroup.Count > 0)
        {
            ChangeLeader(group, group.info.inGroup[0]);
        }

        return group;
    }

    private static void JoinGroup(GroupManager ai, AIGroup group)
    {
        if (ai.myGroup == group)
        {
            return;
        }

        if (ai.myGroup != null)
        {
            AILeaveGroup(ai, ai.myGroup);
        }

        group.info.inGroup.Add(ai);
        ai.myGroup = group;
        ai.isLeader = false;
    }
    #endregion
}
