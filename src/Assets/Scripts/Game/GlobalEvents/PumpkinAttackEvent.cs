/*
 * Runs a timed pumpkin-smashing minigame. StartEvent is refused during the tutorial; otherwise it
 * resets the score and puts chickens into the pumpkin state. TickEvent spawns pumpkins at a
 * shrinking interval and ends the event after data.eventTime seconds. It also turns a click or a
 * single touch into a sphere cast against the pumpkin layer. Each hit or RemovePumpkin call scores
 * a point and drops that pumpkin from the on-screen list, which caps spawning at 15. FinishEvent
 * stores the score, explodes the remaining pumpkins, sends chickens back to wandering and
 * refreshes the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class PumpkinAttackEvent : ChickenEventBase {

    public static PumpkinAttackEvent instance = new PumpkinAttackEvent();
    private float timeStart;
    private float lastSpawn;
    private float timeBetweenSpawns = 1f;
    private float lastSpawnTimeChange;
    private bool usingTouch;
    private int score;
    private List<GameObject> currentPumpkinsOnScreen = new List<GameObject>();
    private int maxOnScreen = 15;
    private LayerMask pumkinLayer;

    public PumpkinAttackEvent() : base()
    {
        nameID = "PumpkinSmash";
        // Mask with only bit 14 set, so the sphere cast hits colliders on layer 14 alone.
        pumkinLayer = 1 << 14;
    }
    
    public void SpawnPumpkin()
    {
        if (currentPumpkinsOnScreen.Count >= maxOnScreen)
        {
            return;
        }

        Node n = null;
        // Each retry asks GetPos for a fresh random point until the grid returns a node.
        while (n == null)
        {
            n = Grid.instance.NodeFromWorldPoint(GetPos());
        }
        
        // A blocked node is swapped for the nearest walkable one, and spawning is skipped if none
        // exists.
        if (!n.walkable)
        {
            n = Grid.instance.GetClosestWalkableNode(n);
        }

        if (n != null)
        {
            // The pumpkin's node is marked unwalkable so pathing avoids it; FinishEvent rebuilds
            // the grid afterwards.
            n.walkable = false;
        }
        else
        {
            return;
        }

        GameObject go = GlobalEventManager.instance.SpawnPumpkin(new Vector3(n.PosX, 0, n.PosZ),Quaternion.identity);
        // Starts at zero scale so BeginScaling can grow the pumpkin in.
        go.transform.localScale = Vector3.zero;
        currentPumpkinsOnScreen.Add(go);
        go.GetComponent<PumpkinScript>().BeginScaling();
    }

    public void TutorialFinished()
    {
        this.timeEnd = TimeOfDay.TotalTimeInSeconds;
    }
    
    protected override void FinishEvent()
    {
        _results = new EventResults(score);
        for (int i = 0; i < currentPumpkinsOnScreen.Count; i++) {
            currentPumpkinsOnScreen[i].GetComponent<PumpkinScript>().Explode();
        }
        // Clearing after the explode loop keeps the indices valid while iterating.
        currentPumpkinsOnScreen.Clear();
        AIManager.ForceChickensToState(Wander.instance);
        Grid.instance.UpdateGrid();
        base.FinishEvent();
    }

    protected override bool StartEvent()
    {
        if(TutorialHandler.instance?.InTutorial == true)
        {
            return false;
        }
        
        this.usingTouch = GameController.instance.useTouchControls;
        // Each run starts over at one spawn per second.
        this.timeBetweenSpawns = 1;
        this.isActive = true;
        this.timeStart = TimeOfDay.TotalTimeInSeconds;
        AIManager.ForceChickensToState(PumpkinEvent.instance);
        score = 0;
        return true;
    }

    public override void TickEvent()
    {
        if (!isActive)
        {
            return;
        }
        
        // Every 5 seconds the interval drops by 0.1s, giving 0.9 after 5s and 0.8 after 10s. Near
        // 50s it reaches zero, and spawns are then held back only by the 15 cap.
        if (TimeOfDay.TotalTimeInSeconds - lastSpawnTimeChange > 5)
        {
            this.timeBetweenSpawns -= 0.1f;
            lastSpawnTimeChange = TimeOfDay.TotalTimeInSeconds;
        }

        // A lastSpawn of zero means nothing has spawned yet, so the first tick spawns at once.
        if(lastSpawn == 0 || TimeOfDay.TotalTimeInSeconds - lastSpawn > timeBetweenSpawns)
        {
            SpawnPumpkin();
            lastSpawn = TimeOfDay.TotalTimeInSeconds;
        }
        
        if (TimeOfDay.TotalTimeInSeconds - timeStart > data.eventTime)
        {
            EndEvent();
        }
        
        if (this.usingTouch)
        {
            // Exactly one finger must be down, and a touch is tested on every tick while it is
            // held.
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);
                CheckRaycast(RaycastFromScreen(touch.position));
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            CheckRaycast(RaycastFromScreen(Input.mousePosition));
        }
    }

    public GameObject GetClosestPumpkin(Vector3 pos)
    {
        float dist = 0;
        // -1 marks that no candidate has been seen yet; an empty list returns null.
        float minDist = -1;
        GameObject closestPumkin = null;
        for (int i = 0; i < this.currentPumpkinsOnScreen.Count; i++)
        {
            dist = Vector3.Distance(pos, this.currentPumpkinsOnScreen[i].transform.position);
            if (minDist == -1 || dist < minDist)
            {
                closestPumkin = this.currentPumpkinsOnScreen[i];
                minDist = dist;
            }
        }

        return closestPumkin;
    }

    Vector3 GetPos()
    {
        // Random point on the XZ plane within half the extents' magnitude of the farm center; for
        // extents (10,0,10) that radius is about 7.07.
        Vector2 rand = Random.insideUnitCircle * FarmBounds.farmBoudns.extents.magnitude / 2;
        return FarmBounds.farmBoudns.center + new Vector3(rand.x, 0, rand.y);
    }

    RaycastHit RaycastFromScreen(Vector3 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;

        // A miss leaves hit at its default value with a null transform, which CheckRaycast treats
        // as no hit.
        if(Physics.SphereCast(ray,.2f,out hit, 100, pumkinLayer))
            return hit;

        return hit;
    }

    public void RemovePumpkin(GameObject pumpkin)
    {
        score++;
        this.currentPumpkinsOnScreen.Remove(pumpkin);
    }

    void CheckRaycast (RaycastHit hit)
    {
        if(hit.transform == null)
        {
            return;
        }
        // Scores and untracks the pumpkin before exploding it.
        score++;
        this.currentPumpkinsOnScreen.Remove(hit.transform.gameObject);
        hit.transform.GetComponent<PumpkinScript>().Explode();
    }
}
