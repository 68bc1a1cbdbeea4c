using UnityEngine;

/// <summary>
/// Steps the sphere trigger through each of the helper's Points, one per interval, and sets
/// canPlace if any point had no intersecting colliders.
/// </summary>
public class InteractionPointColChecker : ConstructionCollisionBase<SphereCollider>
{
    public int currentIndex = -1;
    private IInteractionHelper currentHelper;
    private float timeSet = 0;
    public float timeOfMove;
    private bool justPlaced = false;
    private float timeWait = 0.02f;
    private System.Collections.Generic.List<bool> canBePlaced = new System.Collections.Generic.List<bool>();
    public bool pointInit = false;
    public float timeToWait = 0.5f;
    public override bool SetUpCollisionChecker(SphereCollider collider, IInteractionHelper helper)
    {
        // A second setup is refused until NewPoint or ResetCollisionChecker clears pointInit.
        if (pointInit) { return false; }

        currentHelper = helper;

        triggerCollider.enabled = true;

        timeOfMove = TimeOfDay.TotalTimeInSeconds;
        pointInit = true;
        canPlace = false;

        canBePlaced.Clear();

        return true;
    }

    public void OnBuildingDelete()
    {
        this.currentHelper = null;

        ResetCollisionChecker();
    }

    public void NewPoint()
    {
        pointInit = false;
    }
    protected override void OnTriggerExit(Collider other)
    {
        // Exits from prev never reach the base handler.
        if (prev && other.gameObject == prev) { return; }

        base.OnTriggerExit(other);
    }

    public bool WaitedLongEnough()
    {
        // A timeOfMove of 0 counts as never moved. Otherwise more than one fixed step must pass
        // after a move, so trigger events for the new position have run.
        if (TimeOfDay.TotalTimeInSeconds - timeOfMove > Time.fixedDeltaTime && timeOfMove != 0)
            return true;
        return false;
    }

    public override void ResetCollisionChecker()
    {
        pointInit = false;
        canBePlaced.Clear();
        triggerCollider.enabled = false;
        base.ResetCollisionChecker();
    }
    protected override void Update()
    {
        if (!constructionHandler.IsConstructing || currentHelper == null)
        {
            // Once construction stops, point positions keep updating only if a pass already ran.
            if (justPlaced)
            {
                if (currentHelper == null) return;
                if (currentHelper.thisTransform == null) return;
                else currentHelper.UpdatePointPoisitions();
            }
            return;
        }

        if (canBePlaced.Contains(true))
            canPlace = true;

        // A timeSet of 0 lets the first pass run at once. After that, a point is stepped at most
        // every timeWait seconds.
        if (timeSet == 0 || TimeOfDay.TotalTimeInSeconds - timeSet > timeWait)
        {
            if (!WaitedLongEnough())
                return;

            // This is checked before the increment, so it records the point tested on the previous
            // pass.
            if (intersectingColliders <= 0 && currentIndex > -1)
            {
                canBePlaced.Add(true);
            }

            currentIndex += 1;

            // After the last point, canPlace is true if any point was free, and the cycle restarts
            // at -1.
            if (currentIndex >= currentHelper.Points.Length)
            {
                if (!canBePlaced.Contains(true))
                    canPlace = false;
                else
                    canPlace = true;

                currentIndex = -1;

                canBePlaced.Clear();

                return;
            }
            SetPos(currentHelper.Points[currentIndex].transform, true);

            // The count is cleared after the move so triggers reflect only the new position.
            intersectingColliders = 0;
            timeOfMove = TimeOfDay.TotalTimeInSeconds;
            timeSet = TimeOfDay.TotalTimeInSeconds;
        }
        justPlaced = true;
    }   
}
