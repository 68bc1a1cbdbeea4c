/*
 * Runs a pool with one jump board and a set of parent points. The first GetPoint call while the
 * board is free hands out jumpBoard and marks it in use; later calls go to the base. While the
 * board is in use, Update moves occupied parents to their local origin before base.Update, and
 * AIStopUsingBoard resets every parent and frees the board. After Start and after each
 * UpdateNextPoint, one available point with children is removed.
 */
using UnityEngine;

public class PoolInteractionHelper : InteractionHelperBase
{

    #region Variables
    public AIInteractionPoint[] parents;
    public AIInteractionPoint jumpBoard;

    private bool jumpBoardInUse;
    public float moveSpeed = 5f;

    #endregion
    #region Methods
    #region Overrrides
    protected override void Start()
    {
        base.Start();

        if (availablePoints.Count <= 0)
        {
            return;
        }

        // Only the last point with children is removed: with children at indices 1 and 3, index 3
        // goes and index 1 stays.
        int canRemove = -1;

        for (int i = 0; i < availablePoints.Count; i++)
        {
            if (availablePoints[i].transform.childCount > 0)
            {
                canRemove = i;
            }
        }

        if (canRemove != -1)
        {
            availablePoints.RemoveAt(canRemove);
        }
    }

    protected override bool RegisterAIToHelper(ChickenAI ai)
    {
        return base.RegisterAIToHelper(ai);
    }

    protected override void Update()
    {
        // base.Update does not run at all while the board is free.
        if (!jumpBoardInUse)
        {
            return;
        }

        for (int i = 0; i < parents.Length; i++)
        {
            if (!parents[i].beingUsed || parents[i].transform.childCount <= 0)
            {
                continue;
            }

               


                // Lerp clamps its factor to 1; with moveSpeed 5 at 60 fps, each frame covers about
                // 1/12 of the remaining offset.
                parents[i].transform.localPosition = Vector3.Lerp(parents[i].transform.localPosition, Vector3.zero, moveSpeed * Time.deltaTime);
           
        }

        base.Update();

        
    }
  
    protected override AIInteractionPoint GetPoint(ChickenAI ai)
    {
        // jumpBoardInUse is the only guard: later chickens get base points until AIStopUsingBoard
        // clears it.
        if(!jumpBoardInUse)
        {
            jumpBoardInUse = true;
            return jumpBoard;
        }

       

        return base.GetPoint(ai);
    }   


    public AIInteractionPoint JumpBoard()
    {
        return jumpBoard;
    }

    public override void UpdatePointPoisitions()
    {
        for (int i = 0; i < parents.Length; i++)
        {
            parents[i].OnUpdatePosition();
        }

        base.UpdatePointPoisitions();
    }


    protected override void UpdateNextPoint(InteractionPointColChecker collisionChecker)
    {
        // Parent positions are refreshed before the base scan, then the same last-with-children
        // removal as in Start is applied.
        for (int j = 0; j < parents.Length; j++)
        {
            parents[j].OnUpdatePosition();
        }
        base.UpdateNextPoint(collisionChecker);

        if (availablePoints.Count <= 0)
        {
            return;
        }

         int index = -1;

        for (int i = 0; i < availablePoints.Count; i++)
        {
            if (availablePoints[i].transform.childCount > 0)
            {
                index = i;
            }
        }

        if (index != -1)
        {
            availablePoints.RemoveAt(index);
        }
    }
    #endregion

    

    public void AIStopUsingBoard()
    {
        for (int i = 0; i < parents.Length; i++)
        {
            parents[i].beingUsed = false;
            // Every parent, used or not, is snapped back to its recorded world position.
            parents[i].transform.position = parents[i].thisInteractionPoint;
        }

        jumpBoardInUse = false;
    }
    #endregion
}
