using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using TMPro;
using UnityEngine;

public class PathRequestManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. ThreadLoop and Update reach pathfinding through it.
    /// </summary>
    public static PathRequestManager instance;

    public Pathfinding pathfinding;

    static Thread main;
    static List<Thread> threads = new List<Thread>();
    static Queue<PathRequest> currentRequests = new Queue<PathRequest>();
    static Queue<PathRequest> toDo = new Queue<PathRequest>();

    /// <summary>
    /// The worker loops check this flag. StopThreads clears it, and the threaded Update copies it
    /// to pathfinding.shouldRun.
    /// </summary>
    public static bool shouldRun = true;
    public bool run;

    public TextMeshProUGUI text;

    public int pathsRequsted;
    public int pathsCompleted;

    public bool usingThreading;

    Queue<PathResult> results = new Queue<PathResult>();

    public int maxJobs = 3;

    public int mainId = -1;

    void Awake()
    {
        instance = this;
        instance.pathfinding = GetComponent<Pathfinding>();
    }

    void Start()
    {
        main = Thread.CurrentThread;
        mainId = main.ManagedThreadId;

        shouldRun = true;
        currentRequests.Clear();
        toDo.Clear();
        threads.Clear();
        results.Clear();

        // No workers are started on a single processor.
        if (Environment.ProcessorCount <= 1)
            return;

        if (usingThreading)
            StartCoroutine(CreateThreads());
    }

    /// <summary>
    /// With at least two processors, starts two workers 0.1 s apart, then stops this component's
    /// coroutines.
    /// </summary>
    IEnumerator CreateThreads()
    {
        int threadCount = 0;

        if (Environment.ProcessorCount >= 2)
            threadCount = 2;

        if (threadCount == 0)
            usingThreading = false;

        for (int i = 0; i < threadCount; i++)
        {
            Thread t = new Thread(new ThreadStart(delegate { ThreadLoop(); }));
            t.Start();
            threads.Add(t);
            yield return new WaitForSeconds(0.1f);
        }
        StopAllCoroutines();
    }

    void ThreadLoop()
    {
        while (shouldRun)
        {
            Thread.Sleep(500);

            if (currentRequests.Count > 0)
            {

                // Holding the lock keeps Update from adding requests during the pass. The count is
                // read first, so exactly the requests present at that moment are taken.
                lock (currentRequests)
                {
                    int itemsInQueue = currentRequests.Count;
                    for (var i = 0; i < itemsInQueue; i++)
                    {
                        PathRequest data = currentRequests.Dequeue();
                        instance.pathfinding.FindPath(data, FinishProcessingPath);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Stops pathfinding and waits for the workers before the application exits.
    /// </summary>
    void OnApplicationQuit()
    {
        instance.pathfinding.shouldRun = false;
        StopThreads();
    }

    /// <summary>
    /// Waits for each worker to leave its loop, which can include the rest of its sleep and any
    /// path it is computing. With no threads, it returns without clearing shouldRun or the queues.
    /// </summary>
    public static void StopThreads()
    {
        if (threads.Count <= 0)
            return;

        shouldRun = false;

        for (int i = 0; i < threads.Count; i++)
        {
            threads[i].Join();
        }

        threads.Clear();

        lock (currentRequests)
        {
            currentRequests.Clear();
            toDo.Clear();
        }

    }

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset.
    /// </summary>
    public void Reset()
    {
        results.Clear();
    }

    void Update()
    {
        if (usingThreading == false)
        {
            // Delivers one result per frame in this mode, so callbacks are spread across frames.
            if (results.Count > 0)
            {
                PathResult result = results.Dequeue();
                result.callback(result.path, result.success, result.originalReq);

            }

            if (toDo.Count > 0 && currentRequests.Count < maxJobs)
            {
                currentRequests.Enqueue(toDo.Dequeue());
            }

            if (currentRequests.Count > 0)
            {
                PathRequest data = currentRequests.Dequeue();
                // Results come back through FinishProcessingPath into results and are delivered on
                // a later Update.
                instance.pathfinding.FindPath(data, FinishProcessingPath);
            }


            return;
        }

        // Keeps the pathfinding component's run flag in step with the static one.
        if (pathfinding && pathfinding.shouldRun != shouldRun)
            pathfinding.shouldRun = shouldRun;

        if (results.Count > 0)
        {
            // Every pending result is delivered this frame. pathsCompleted and pathsRequsted count
            // only in this mode.
            int itemsInQueue = results.Count;
            lock (results)
            {
                for (int i = 0; i < itemsInQueue; i++)
                {
                    PathResult result = results.Dequeue();
                    result.callback(result.path, result.success, result.originalReq);
                    pathsCompleted++;
                }
            }

        }

        if (toDo.Count > 0 && currentRequests.Count < maxJobs)
        {
            lock (currentRequests)
            {
                pathsRequsted++;
                currentRequests.Enqueue(toDo.Dequeue());
            }
        }

    }

    /// <summary>
    /// Callable without an instance. The request waits until an enabled manager's Update moves it
    /// on.
    /// </summary>
    public static void RequestPath(PathRequest request)
    {
        toDo.Enqueue(request);
    }

    public void FinishProcessingPath(PathResult result)
    {
        // Locked because worker threads add results while Update removes them.
        lock (results)
            results.Enqueue(result);
    }

}

/// <summary>
/// Carries the original request so the receiver can match the answer to what it asked for, as
/// AStarMovement does.
/// </summary>
public struct PathResult
{
    public Vector3[] path;
    public PathRequest originalReq;
    public bool success;
    public Action<Vector3[], bool, PathRequest> callback;

    public PathResult(Vector3[] path, bool success, Action<Vector3[], bool, PathRequest> callback, PathRequest originalReq)
    {
        this.path = path;
        this.callback = callback;
        this.success = success;
        this.originalReq = originalReq;
    }
}

/// <summary>
/// The callback travels with the request, and the result is routed back through it.
/// </summary>
public struct PathRequest
{
    public Vector3 pathStart;
    public Vector3 pathEnd;
    public Action<Vector3[], bool, PathRequest> callback;

    public PathRequest(Vector3 _start, Vector3 _end, Action<Vector3[], bool, PathRequest> _callback)
    {
        pathStart = _start;
        pathEnd = _end;
        callback = _callback;
    }
}
