using System.Collections.Generic;
using UnityEngine;

public abstract class InteractionHelperBase : MonoBehaviour, IInteractionHelper
{
    #region Variables
    /// <summary>
    /// The points of this building
    /// </summary>
    public AIInteractionPoint[] points;

    /// <summary>
    /// Points a chicken can get to
    /// </summary>
    protected List<AIInteractionPoint> availablePoints = new List<AIInteractionPoint>();

    /// <summary>
    /// Chickens registered to this helper
    /// </summary>
    protected List<ChickenAI> usingThisObject = new List<ChickenAI>();

    private Transform _thisTransform;

    // Checking the points with the collision checker: the points found so far, where we are, when we placed the checker
    private List<AIInteractionPoint> checkedPoints = new List<AIInteractionPoint>();
    private int checkIndex;
    private bool checking;
    private bool checkedOnce;
    private Vector3 checkedPosition;
    private float checkerPlacedTime = -1;
    #endregion
    #region Properties
    public Transform thisTransform
    {
        get
        {
            if (_thisTransform == null)
            {
                _thisTransform = transform;
            }
            return _thisTransform;
        }
    }

    public virtual AIInteractionPoint[] Points
    {
        get
        {
            return points;
        }
    }
    #endregion
    #region Methods
    protected virtual void Start()
    {
        // Once a collision check has finished, its result stands and Start must not overwrite it.
        if (checkedOnce)
        {
            return;
        }

        availablePoints.Clear();

        // Until a check has run, every point counts as available. Points must be assigned.
        for (int i = 0; i < points.Length; i++)
        {
            points[i].OnUpdatePosition();
            availablePoints.Add(points[i]);
        }
    }

    protected virtual void Update()
    {
        // Chickens that went into a coop or left the farm without saying so
        for (int i = usingThisObject.Count - 1; i >= 0; i--)
        {
            // Runs backwards because unregistering removes the entry. The null test also catches
            // destroyed chickens.
            if (usingThisObject[i] == null || !usingThisObject[i].gameObject.activeInHierarchy)
            {
                UnregisterAIToHelper(usingThisObject[i]);
            }
        }
    }

    /// <summary>
    /// A free point that a chicken can get to, picked at random so chickens spread out
    /// </summary>
    protected virtual AIInteractionPoint GetPoint(ChickenAI ai)
    {
        List<AIInteractionPoint> free = new List<AIInteractionPoint>();

        for (int i = 0; i < availablePoints.Count; i++)
        {
            if (CanUse(availablePoints[i], ai))
            {
                free.Add(availablePoints[i]);
            }
        }

        if (free.Count == 0)
        {
            return null;
        }

        // The integer Range excludes its maximum, so any index from 0 to Count - 1 may be picked.
        return free[Random.Range(0, free.Count)];
    }

    /// <summary>
    /// A point is free when neither it nor its own spots (child points) are used by another chicken
    /// </summary>
    protected bool CanUse(AIInteractionPoint p, ChickenAI ai)
    {
        // A point at the origin counts as unusable.
        if (p == null || p.thisInteractionPoint == Vector3.zero)
        {
            return false;
        }

        // The chicken's own point is always usable to it, even though it is marked used.
        if (p == ai.CurrentInteractionPoint)
        {
            return true;
        }

        if (p.beingUsed)
        {
            return false;
        }

        // Only direct children are checked.
        for (int i = 0; i < p.transform.childCount; i++)
        {
            AIInteractionPoint spot = p.transform.GetChild(i).GetComponent<AIInteractionPoint>();
            if (spot != null && spot.beingUsed && spot != ai.CurrentInteractionPoint)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Use this helper, as long as there is a point for everyone
    /// </summary>
    protected virtual bool RegisterAIToHelper(ChickenAI ai)
    {
        // Registering again changes nothing and keeps the chicken's index.
        if (usingThisObject.Contains(ai))
        {
            return true;
        }

        // At most one chicken per available point. With no available points, nobody registers.
        if (usingThisObject.Count >= availablePoints.Count)
        {
            return false;
        }

        usingThisObject.Add(ai);
        ai.currentInteractionObjectIndex = 0;
        return true;
    }

    /// <summary>
    /// Stop using this helper, freeing the point the chicken had
    /// </summary>
    protected virtual void UnregisterAIToHelper(ChickenAI ai)
    {
        // The chicken is removed first, so a chicken that was never registered frees no point.
        if (!usingThisObject.Remove(ai) || ReferenceEquals(ai, null))
        {
            return;
        }

        AIInteractionPoint p = ai.CurrentInteractionPoint;

        // A point taking its chicken back down frees itself once it is down
        if (p != null && !p.movingBack)
        {
            p.beingUsed = false;
        }
    }

    /// <summary>
    /// Check the next point with the collision checker: place it there, wait for the physics, keep the point if nothing
    /// is in the way. Once all are checked the points found are the ones chickens use, until the building moves.
    /// </summary>
    protected virtual void UpdateNextPoint(InteractionPointColChecker collisionChecker)
    {
        if (!checking)
        {
            // The building has not moved since the last check, so only the point positions are
            // refreshed.
            if (checkedOnce && thisTransform.position == checkedPosition)
            {
                UpdatePointPoisitions();
                return;
            }

            checking = true;
            checkIndex = 0;
            checkedPoints.Clear();
        }

        // The checked points replace the list only once all of them are checked. Until then,
        // chickens keep the old list.
        if (checkIndex >= points.Length)
        {
            availablePoints.Clear();
            availablePoints.AddRange(checkedPoints);
            checking = false;
            checkedOnce = true;
            checkedPosition = thisTransform.position;
            return;
        }

        AIInteractionPoint p = points[checkIndex];

        // A negative time means the checker is not yet placed on this point. A busy checker makes
        // the next call try again.
        if (checkerPlacedTime < 0)
        {
            p.OnUpdatePosition();

            // Someone else is using the checker
            if (!collisionChecker.SetUpCollisionChecker(p.triggerCollider, this))
            {
                return;
            }

            collisionChecker.SetPos(p.transform, false);
            checkerPlacedTime = collisionChecker.timeOfMove;
        }

        if (!collisionChecker.WaitedLongEnough())
        {
            return;
        }

        if (p.CheckPoint(collisionChecker))
        {
            checkedPoints.Add(p);
        }

        collisionChecker.NewPoint();
        // Reset so that the next call places the checker on the next point. At most one point is
        // finished per call.
        checkerPlacedTime = -1;
        checkIndex++;
    }

    /// <summary>
    /// The building moved, so did its points
    /// </summary>
    public virtual void UpdatePointPoisitions()
    {
        for (int i = 0; i < availablePoints.Count; i++)
        {
            availablePoints[i].OnUpdatePosition();
        }
    }

    bool IInteractionHelper.RegisterAIToHelper(ChickenAI ai)
    {
        return RegisterAIToHelper(ai);
    }

    void IInteractionHelper.UnregisterAIToHelper(ChickenAI ai)
    {
        UnregisterAIToHelper(ai);
    }

    AIInteractionPoint IInteractionHelper.GetPoint(ChickenAI ai)
    {
        return GetPoint(ai);
    }

    void IInteractionHelper.UpdateNextPoint(InteractionPointColChecker collisionChecker)
    {
        UpdateNextPoint(collisionChecker);
    }
    #endregion
}
