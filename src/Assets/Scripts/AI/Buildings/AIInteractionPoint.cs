using UnityEngine;

public class AIInteractionPoint : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// A chicken has this point
    /// </summary>
    public bool beingUsed;

    /// <summary>
    /// The point (a perch or a board) is taking its chicken back down
    /// </summary>
    public bool movingBack;

    /// <summary>
    /// Where the chicken goes, zero when the point can't be used
    /// </summary>
    public Vector3 thisInteractionPoint;

    public SphereCollider triggerCollider;

    public Transform myTransform;
    #endregion
    #region Methods
    private void Awake()
    {
        myTransform = transform;
        if (triggerCollider == null)
        {
            triggerCollider = GetComponent<SphereCollider>();
        }
    }

    private void Start()
    {
        OnUpdatePosition();
    }

    /// <summary>
    /// Take the point's position again (the building moved). A point in use keeps its position (it may carry a chicken).
    /// </summary>
    public void OnUpdatePosition()
    {
        if (beingUsed)
        {
            return;
        }

        if (myTransform == null)
        {
            myTransform = transform;
        }

        thisInteractionPoint = myTransform.position;
    }

    /// <summary>
    /// The collision checker sits on this point: can a chicken get here? If not, the point is marked unusable.
    /// </summary>
    public bool CheckPoint(InteractionPointColChecker collisionChecker)
    {
        OnUpdatePosition();

        if (collisionChecker.IsColliding)
        {
            thisInteractionPoint = Vector3.zero;
            return false;
        }

        return true;
    }
    #endregion
}
