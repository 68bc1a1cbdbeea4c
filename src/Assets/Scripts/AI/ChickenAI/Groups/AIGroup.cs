using System.Collections.Generic;

public class AIGroup
{
    #region Variables
    /// <summary>
    /// The most chickens that can join by asking
    /// </summary>
    public int maxInGroup = 8;

    public GroupInfo info = new GroupInfo();
    #endregion
    #region Properties
    public bool canAllowMore
    {
        get
        {
            return info.inGroup.Count < maxInGroup;
        }
    }
    #endregion

    public class GroupInfo
    {
        public GroupManager leader;

        /// <summary>
        /// Everyone in the group, the leader first: each follows the one before them
        /// </summary>
        public List<GroupManager> inGroup = new List<GroupManager>();
    }
}
