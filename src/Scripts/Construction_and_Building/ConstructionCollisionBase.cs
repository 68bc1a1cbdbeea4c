using System.Collections.Generic;
using UnityEngine;

public abstract class ConstructionCollisionBase<T> : MonoBehaviour where T : Collider
{
    #region Variables
    [SerializeField]
    protected T triggerCollider;

    public bool canPlace;

    /// <summary>
    /// The object we were last placed on, never counted
    /// </summary>
    protected GameObject prev;

    protected int intersectingColliders;

    [SerializeField]
    protected ConstructionHandler constructionHandler;

    public GameObject currentBuilding;

    /// <summary>
    /// The building we are placed on, its own colliders don't count
    /// </summary>
    private BuildingInScene owner;

    /// <summary>
    /// Everything the trigger overlaps
    /// </summary>
    private List<Collider> touching = new List<Collider>();
    #endregion
    #region Properties
    public bool IsColliding
    {
        get
        {
            return intersectingColliders > 0;
        }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Sit on the building's collider and follow it around
    /// </summary>
    public virtual void SetUpCollisionChecker(T collider)
    {
        canPlace = false;
        SetPos(collider.transform, true);
    }

    public virtual bool SetUpCollisionChecker(T collider, IInteractionHelper helper)
    {
        SetUpCollisionChecker(collider);
        return true;
    }

    public virtual void ResetCollisionChecker()
    {
        // The trigger goes off, so all it touched is left (canPlace is kept: StopBuildingEdit reads it after the reset)
        touching.Clear();
        intersectingColliders = 0;
        prev = null;
        owner = null;
        triggerCollider.enabled = false;

        // Off the building, so a building deleted or cancelled doesn't take us with it
        transform.SetParent(constructionHandler.transform);
    }

    /// <summary>
    /// Move onto the target, parented to it to follow it while it is dragged
    /// </summary>
    public void SetPos(Transform target, bool parentToTarget)
    {
        if (parentToTarget)
        {
            transform.SetParent(target);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
        else
        {
            transform.position = target.position;
            transform.rotation = target.rotation;
        }

        prev = target.gameObject;
        owner = target.GetComponentInParent<BuildingInScene>();
        Count();
    }

    protected virtual void Update()
    {
        if (!triggerCollider.enabled)
        {
            return;
        }

        canPlace = intersectingColliders <= 0;
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (!touching.Contains(other))
        {
            touching.Add(other);
        }
        Count();
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        touching.Remove(other);
        Count();
    }

    /// <summary>
    /// Only other buildings (and their points) are in the way: not the ground, chickens or the building we check
    /// </summary>
    private bool Counts(Collider other)
    {
        if (prev && other.gameObject == prev)
        {
            return false;
        }

        BuildingInScene building = other.GetComponentInParent<BuildingInScene>();

        if (building == null || building == owner || (currentBuilding && building.gameObject == currentBuilding))
        {
            return false;
        }

        return other.GetComponentInParent<ChickenAI>() == null;
    }

    /// <summary>
    /// Count what we touch that is in the way (it changes with where we are placed)
    /// </summary>
    private void Count()
    {
        // Deleted buildings don't say they left
        touching.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);

        intersectingColliders = 0;
        for (int i = 0; i < touching.Count; i++)
        {
            if (Counts(touching[i]))
            {
                intersectingColliders++;
            }
        }
    }
    #endregion
}
