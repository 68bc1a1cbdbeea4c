using System.Collections.Generic;
using UnityEngine;

public class GroupManager : MonoBehaviour
{
    #region Variables
    public bool isLeader;

    /// <summary>
    /// Buildings the group trigger is touching
    /// </summary>
    public int intersectingColliders;

    public AIGroup myGroup;

    /// <summary>
    /// The group trigger, how close the group has to be for the leader to go on
    /// </summary>
    public SphereCollider groupTrigger;

    private List<Collider> touching = new List<Collider>();

    private bool flying;

    private ChickenAI _ai;
    #endregion
    #region Properties
    public ChickenAI AI
    {
        get
        {
            if (_ai == null)
            {
                _ai = GetComponentInParent<ChickenAI>();
            }
            return _ai;
        }
    }
    #endregion
    #region Methods
    private void OnDisable()
    {
        // We went into a coop or left the farm
        AbandonGroup();
    }

    public AIGroup ThisAIsGroup()
    {
        return myGroup;
    }

    public bool HasGroup()
    {
        return myGroup != null;
    }

    /// <summary>
    /// The chicken we follow: the one before us in the group's line
    /// </summary>
    public ChickenAI GetBuddy()
    {
        if (myGroup == null || isLeader)
        {
            return null;
        }

        int index = myGroup.info.inGroup.IndexOf(this);

        if (index > 0)
        {
            return myGroup.info.inGroup[index - 1].AI;
        }

        return myGroup.info.leader != null ? myGroup.info.leader.AI : null;
    }

    /// <summary>
    /// Is everyone in the group close enough for the leader to go on (those flying catch up on their own)
    /// </summary>
    public bool CheckWeHaveAllAI()
    {
        if (myGroup == null)
        {
            return true;
        }

        float range = groupTrigger.radius;

        for (int i = 0; i < myGroup.info.inGroup.Count; i++)
        {
            GroupManager other = myGroup.info.inGroup[i];
            if (other == null || other == this || other.flying)
            {
                continue;
            }

            if (Vector3.Distance(other.transform.position, transform.position) > range)
            {
                return false;
            }
        }

        return true;
    }

    public void AbandonGroup()
    {
        GroupManagement.AILeaveGroup(this, myGroup);
    }

    public void AIFlying()
    {
        flying = true;
        CountIntersecting();
    }

    public void AIStopFlying()
    {
        flying = false;
        CountIntersecting();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!IsBuilding(other) || touching.Contains(other))
        {
            return;
        }

        touching.Add(other);
        CountIntersecting();
    }

    private void OnTriggerExit(Collider other)
    {
        touching.Remove(other);
        CountIntersecting();
    }

    private bool IsBuilding(Collider other)
    {
        return other.GetComponentInParent<BuildingInScene>() != null && other.GetComponentInParent<ChickenAI>() == null;
    }

    private void CountIntersecting()
    {
        // Deleted buildings don't say they left
        touching.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
        intersectingColliders = touching.Count;
    }
    #endregion
}
