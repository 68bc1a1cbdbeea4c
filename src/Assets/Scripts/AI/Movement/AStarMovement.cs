/*
 * Steering behaviour that follows grid paths toward the shared wander target. Initalize plugs it
 * into its AIMovementBase as aStar. GetNewPath, limited by minTimeBetweenPathCalc, starts a short
 * coroutine that sends a PathRequest to PathRequestManager. OnFinishProcessingPath keeps only the
 * answer to the latest request. Each Update moves the path index past crossed turn boundaries and
 * marks arrival, while GenerateMovementVector steers toward the current look point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AStar;



[Serializable]
public class AStarMovement : MovementBase<AIMovementBase>
{
    private const float pathUpdateThreshold = 1.0f;
    private const float timeToUpdat = pathUpdateThreshold;


    public float minTimeBetweenPathCalc = 1.5f;
    Vector2 pos2D = Vector2.zero;



    public Transform _wanderTarget;
    private int _pathIndex;

    public Transform WanderTarget { get { return _wanderTarget; } }


    public bool atLocation;
    public bool AtLocation { get { return atLocation; } }
    /// <summary>
    /// Copy of CurrentPath, refreshed each Update, so the path can be seen in the inspector.
    /// CheckPoint also reads it.
    /// </summary>
    [SerializeField]
    public Path currentpath;

    public Path CurrentPath { get; private set; }

    public bool hasRequestedPath;

    Vector3 targetOld;

    PathRequest current;

    float lastAStarPathTime;

    /// <summary>
    /// Needs a scene object named WanderTargetParent. The wander target starts at the AI's
    /// position, is parented there and is handed to AIMovementBase before the base initialisation
    /// runs.
    /// </summary>
    public override void Initalize(Rigidbody rigi, AIMovementBase _myAI)
    {
        nameID = "AStar";
        myAI = _myAI;
        myAI.aStar = this;
        _wanderTarget.position = myAI.myTransform.position;
        _wanderTarget.parent = GameObject.Find("WanderTargetParent").transform;
        myAI.SetWanderTarget(_wanderTarget);
        base.Initalize(rigi, _myAI);
    }
    public void GetNewPath()
    {
        // Nothing is requested while the behaviour or its GameObject is inactive. Unity cannot
        // start coroutines on an inactive object.
        if (!IsActive || !gameObject.activeInHierarchy)
            return;


        // A value of 0 means no path has been requested yet. Example: after a request at 10 s with
        // the default 1.5, calls are dropped until after 11.5 s.
        if (lastAStarPathTime == 0 || TimeOfDay.TotalTimeInSeconds - lastAStarPathTime > minTimeBetweenPathCalc)
        {
            StartCoroutine(GetPath());
            targetOld = _wanderTarget.position;
            lastAStarPathTime = TimeOfDay.TotalTimeInSeconds;
        }

    }

    /// <summary>
    /// Waits 0.05 s. It then gives up if the behaviour was deactivated in the meantime; otherwise
    /// it sends exactly one request.
    /// </summary>
    private IEnumerator GetPath()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);

            if (isActive == false)
                yield break;
            else
            {
                RequestPath(myAI.myTransform.position, _wanderTarget.position);
                break;
            }

        }


    }
    public void RequestPath(Vector3 start, Vector3 end)
    {

        // No request is made when the AI is already within slowDownDistance of its target, or when
        // either end lies outside the farm bounds. In that case the body is only made
        // non-kinematic again.
        if (myAI.dstToPathTarget < myAI.Stats.slowDownDistance || !FarmBounds.farmBoudns.Contains(start) || !FarmBounds.farmBoudns.Contains(end))
        {
            myAI.ResumeMovement();
            return;
        }

        atLocation = false;

        PathRequest request = new PathRequest(start, end, OnFinishProcessingPath);

        PathRequestManager.RequestPath(request);

        // Stored so the callback can tell this answer apart from answers to older requests.
        current = request;

    }

    void OnFinishProcessingPath(Vector3[] path, bool success, PathRequest originalReq)
    {
        atLocation = false;

        // PathRequest is a struct, so Equals compares its start, end and callback. Answers to
        // requests that have been replaced are discarded.
        if (!originalReq.Equals(current))
        {
            return;
        }

        _pathIndex = 0;

        // On failure the AI is told through CantGetPath. A successful but empty path leaves
        // CurrentPath as it was.
        if (!success)
        {
            myAI.CantGetPath();
            return;
        }

        if (path.Length > 0)
        {
            CurrentPath = new Path(path, path[0], 1.25f, myAI.Stats.slowDownDistance);
        }


    }

    public void RemovePath()
    {
        CurrentPath = null;
        atLocation = false;
    }

    public void Update()
    {
        currentpath = CurrentPath;

        // If there is no path or the AI has not toggled for the AStar script to go to a point then skip this.  
        if ((CurrentPath == null || !myAI.usingAStar))
            return;

        CheckPoint();
    }

    

    void CheckPoint()
    {
        if (_pathIndex > CurrentPath.turnBoundaries.Length)
            return;

        pos2D = new Vector2(myAI.myTransform.position.x, myAI.myTransform.position.z);

        // Moves past every turn boundary already crossed or within 0.5 units in the XZ plane. At
        // the final index, the path is cleared and atLocation set once the AI is within 1.5 units
        // of that boundary. Otherwise the loop stops and tries again next Update.
        while (CurrentPath.turnBoundaries[_pathIndex].hasCrossed(pos2D) || currentpath.turnBoundaries[_pathIndex].DstFromPoint(pos2D) < 0.5f)
        {
            if (_pathIndex > CurrentPath.finishIndex - 1)
            {
                if (CurrentPath.turnBoundaries[_pathIndex].DstFromPoint(pos2D) < 1.5f)
                {
                    CurrentPath = null;
                    atLocation = true;
                }
                break;
            }
            else
                _pathIndex++;

        }
    }

    public override Vector3 GenerateMovementVector()
    {
        // Inside slowDownDistance this behaviour adds no force.
        if (myAI.dstToPathTarget < myAI.Stats.slowDownDistance)
        {
            return Vector3.zero;
        }

        // Desired velocity minus current velocity. Example: direction (1,0,0), maxForce 2 and
        // velocity (0.5,0,0) give (1.5,0,0).
        return (GetDirToNextPoint() * myAI.Stats.maxForce) - myAI.myRigidbody.velocity;
    }

    float CheckDistanceToNextPoint(Line target)
    {

        return target.DstFromPoint(pos2D);
    }

    Vector3 GetDirToNextPoint()
    {
        if (CurrentPath == null || _pathIndex >= CurrentPath.lookPoints.Length)
            return Vector3.zero;

        Vector3 dir = (CurrentPath.lookPoints[_pathIndex] - myAI.myTransform.position).normalized;

        // Height is dropped after normalising, so the vector is shorter than 1 when the look point
        // is at a different height.
        dir.y = 0;

        return dir;

    }

    public virtual void OnDrawGizmosSelected()
    {
        if (CurrentPath != null)
        {
            CurrentPath.DrawWithGizmos();
        }
    }

    /// <summary>
    /// After this, the AI follows no path until a new answer arrives.
    /// </summary>
    public void OnAIDisabled()
    {
        CurrentPath = null;
    }
}
