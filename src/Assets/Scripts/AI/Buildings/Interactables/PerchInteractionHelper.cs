/*
 * Seats chickens on perch points, each of which holds child "parent" points a chicken can sit
 * under. After the first five seconds of game time, Update prunes availablePoints one entry per
 * frame until init is set, keeping only points whose first child name contains "Parent" (outside
 * menu scenes). UpdateNextPoint runs the collision checker over each entry in parents in turn,
 * adds those that pass to availableParents, then hands over to the base scan. GetPoint picks a
 * random child of a point and returns it only if it is in availableParents. While chickens use the
 * object, Update moves each occupied parent toward its local origin or back to its recorded point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PerchInteractionHelper : InteractionHelperBase
{
    #region Variables

    /// <summary>
    /// Parent points checked one at a time by UpdateNextPoint and exposed through Points.
    /// </summary>
    public AIInteractionPoint[] parents;

    private bool init;

    /// <summary>
    /// Position in parents during the UpdateNextPoint scan; once it reaches parents.Length, every
    /// later call goes to the base scan.
    /// </summary>
    [System.NonSerialized]
    private int currentIndex;
    /// <summary>
    /// Cursor for the per-frame pruning in Update; it only advances past kept entries, because a
    /// removal shifts the next entry into the same slot.
    /// </summary>
    private int index;

    /// <summary>
    /// Parents that passed their collision check; GetPoint returns only members of this list.
    /// </summary>
    public List<AIInteractionPoint> availableParents = new List<AIInteractionPoint>();

    public float moveSpeed = 1f;
    #endregion

    #region Properties

    public override AIInteractionPoint[] Points
    {
        get
        {
            return parents;
        }
    }
    #endregion
    #region Methods

    protected override void Start()
    {
        // Emptied on start so that only parents passing the checks in UpdateNextPoint end up here.
        availableParents.Clear();
        base.Start();
    }

    protected override void Update()
    {
        base.Update();


        // Everything after base.Update is skipped while TimeOfDay.TotalTimeInSeconds is under 5.
        if (TimeOfDay.TotalTimeInSeconds < 5f)
        {
            return;
        }

        if (!init)
        {


            if (!SceneManager.GetActiveScene().name.Contains("Menu"))
            {
                if (availablePoints.Count > 0)
                {
                    // Example: with points [A with no children, B whose first child is "Parent1"]
                    // and index 0, the first frame removes A and the list becomes [B] with index
                    // still 0; the next frame keeps B, index becomes 1, which is not less than the
                    // count of 1, so init is set.
                    if (availablePoints[index].transform.childCount <= 0 || !availablePoints[index].transform.GetChild(0).name.Contains("Parent"))
                    {
                        availablePoints.RemoveAt(index);
                    }
                    else
                    {
                        index++;
                    }
                    if (index >= availablePoints.Count)
                    {
                        init = true;
                    }
                    // Returning here means no parent is moved until the pruning has finished.
                    return;

                }

            }
        }

        
        if (usingThisObject.Count > 0)
        {

            for (int i = 0; i < parents.Length; i++)
            {
                // Only parents marked beingUsed that still have a child attached are moved.
                if (parents[i].beingUsed  && parents[i].transform.childCount > 0)
                {
                    if (!parents[i].movingBack)
                    {
                        // LerpUnclamped with moveSpeed * Time.deltaTime: at moveSpeed 1 and 60 fps
                        // each frame closes about 1/60 of the remaining offset; a factor above 1
                        // overshoots, because the factor is not clamped.
                        parents[i].transform.localPosition = Vector3.LerpUnclamped(parents[i].transform.localPosition, Vector3.zero, moveSpeed * Time.deltaTime);
                    }
                    else
                    {
                        parents[i].transform.position = Vector3.LerpUnclamped(parents[i].transform.position, parents[i].thisInteractionPoint, moveSpeed * Time.deltaTime);

                        // Within 0.1 units of thisInteractionPoint the parent is released:
                        // beingUsed is cleared and a ChickenAI child is reparented under the AI
                        // manager transform.
                        if ((parents[i].transform.position - parents[i].thisInteractionPoint).magnitude < 0.1f)
                        {
                            parents[i].beingUsed = false;
                            if (parents[i].transform.childCount > 0 && parents[i].transform.GetChild(0).GetComponent<ChickenAI>() != null)
                            {
                                parents[i].transform.GetChild(0).SetParent(AIManager.AIManagerTransform());
                            }
                        }
                    }
                    
                }
                
            }
        }

        

    }
    #region Overrides
    protected override AIInteractionPoint GetPoint(ChickenAI ai)
    {
        // When the base yields nothing or a point with no children, falls back to the first
        // available point that has children.
        AIInteractionPoint p = base.GetPoint(ai);

        if (p == null || p.transform.childCount <= 0)
        {
            p = GetCorrectPoint();
        }

        if (p == null)
        {
            return null;
        }
        
        // Random.Range with ints excludes its maximum, so 3 children give index 0, 1 or 2; a pick
        // that is not in availableParents returns null rather than trying again.
        int rand = Random.Range(0, p.transform.childCount);
        AIInteractionPoint parent = p.transform.GetChild(rand).GetComponent<AIInteractionPoint>();

        if (availableParents.Contains(parent))
        {
            return parent;
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Returns the first available point, in list order, that has at least one child, or null when
    /// there is none.
    /// </summary>
    private AIInteractionPoint GetCorrectPoint()
    {
        for (int i = 0; i < availablePoints.Count; i++)
        {
            if (availablePoints[i].transform.childCount > 0)
            {
                return availablePoints[i];
            }
        }
        return null;
    }

    #region Overrides

    public override void UpdatePointPoisitions()
    {
        // Checked parents get their positions refreshed before the base refreshes its own points.
        for (int i = 0; i < availableParents.Count; i++)
        {
            availableParents[i].OnUpdatePosition();
        }

        base.UpdatePointPoisitions();
    }


    /// <summary>
    /// Sets movingBack on the chicken's current point; if that point is one of parents and in use,
    /// Update then moves it back to thisInteractionPoint and releases it.
    /// </summary>
    public void MoveChickenBack(ChickenAI ai)
    {
        ai.CurrentInteractionPoint.movingBack = true;
    }


    protected override void UnregisterAIToHelper(ChickenAI ai)
    {
        // Before unregistering, every parent that is not in use is snapped back to its recorded
        // world position.
        for (int i = 0; i < parents.Length; i++)
        {
            if (!parents[i].beingUsed)
            {
                parents[i].transform.position = parents[i].thisInteractionPoint;
            }
        }
        base.UnregisterAIToHelper(ai);
    }


    /// <summary>
    /// Drops any available point whose transform name lacks "Perch"; the i-- keeps the loop on the
    /// entry that shifted into the removed slot.
    /// </summary>
    private void CheckPoint()
    {
        for (int i = 0; i < availablePoints.Count; i++)
        {
            if (!availablePoints[i].myTransform.name.Contains("Perch"))
            {
                availablePoints.RemoveAt(i);
                i--;
            }
        }

    }
    

    protected override void UpdateNextPoint(InteractionPointColChecker collisionChecker)
    {
        // Once all parents are checked, each call defers to the base scan, and objects whose name
        // contains "Coop" also prune their non-perch points.
        if (currentIndex >= parents.Length)
        {
            base.UpdateNextPoint(collisionChecker);
            if (thisTransform.name.Contains("Coop"))
            {
                CheckPoint();
            }
            return;
        }

        parents[currentIndex].OnUpdatePosition();
        // When SetUpCollisionChecker returns true for this parent's trigger, the checker is placed
        // at the parent's transform.
        if (collisionChecker.SetUpCollisionChecker(parents[currentIndex].triggerCollider, this))
        {
            collisionChecker.SetPos(parents[currentIndex].transform, false);
        }

        // The same parent is revisited on later calls until the checker has waited long enough;
        // only then is its result read and currentIndex advanced.
        if (!collisionChecker.WaitedLongEnough())
        {
            return;
        }

        if (parents[currentIndex].CheckPoint(collisionChecker))
        {
            availableParents.Add(parents[currentIndex]);
        }

        collisionChecker.NewPoint();
        currentIndex++;
    }
    #endregion
    #endregion
}
