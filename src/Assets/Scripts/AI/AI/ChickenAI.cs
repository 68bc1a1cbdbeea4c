using Sirenix.OdinInspector;
using System;
using UnityEngine;

public class ChickenAI : MonoBehaviour, IAI 
{
    #region AI Variables
    private StateMachiene _myStateMachiene;
    public ChickenBio myBio;
    private Actions myActions;
    private ChickenEmoteHandler talkHandler;
    public ChickenEventManager eventManager;
    
    /// <summary>
    /// The building I'm about to target for a task
    /// </summary>
    public BuildingInScene toGoTo;
    /// <summary>
    /// The helper point in a building that I am about to target
    /// </summary>
    public AIInteractionPoint currentPoint;

    /// <summary>
    /// The last minute we performed a task.       
    /// </summary>
    private float _timeOfLastPerform;
    /// <summary>
    /// The time we reached the point inside a building
    /// </summary>
    public float _timeReachTarget;
    /// <summary>
    /// Used by <see cref="ReachActionTarget"/> 
    /// </summary>
    private bool timeSet=false;
    private float timeStartState = 0;
    public float lastStateChangeTime;
    private float timeStartChecking = 0;
    /// <summary>
    /// Random number generator used to roll dice
    /// </summary>
    private System.Random _rnd;
    /// <summary>
    /// Used to make sure we aren't playing the same action two times in a row
    /// </summary>
    private ChickenAction lastAction = null;

    /// <summary>
    /// All states this AI can play in
    /// <seealso cref="AddStates"/>
    /// </summary>
    private IState[] states;

    private float lastPeck = 0;
    
    /// <summary>
    /// The other AI am playing the deer game with
    /// </summary>
    public ChickenAI buddyChicken = null;

    /// <summary>
    /// Are we currently perching ?
    /// </summary>
    public bool isPerching = false;
    private bool isFlying = false;

    /// <summary>
    /// The AI that is no being used to play this game
    /// </summary>
    public int currentInteractionObjectIndex = 0;

    public bool changeState;

    public int talkCount = 0;

    public bool isMainMenuChick = false;
    public bool endSpawnState = false;

    /// <summary>
    /// The place the chicken will move too      
    /// </summary>
    public GameObject actionTargetOBJ;

    private bool aiActive;
    #endregion

    #region Fields
    public string Name { get; } = string.Empty;
    /// <summary>
    /// The minimum time we can wait before doing the same task again
    /// </summary>
    private float _minTimeToWait = 10f;
    
    /// <summary>
    /// The time we need to wait inside a building before performing an action
    /// </summary>
    public float _timeToWait = 5f;
    
    /// <summary>
    /// The max amount of time that we can spend roaming before going to a specific task
    /// </summary>
    public float maxTimeInState = 40f;

    /// <summary>
    /// The max amount of time we can just be wandering and running into walls before FLYING to our target, lol
    /// </summary>
    private float timeTillFlyToPos = 10;
    #endregion

    /// <summary>
    /// The current state this ai is playing in - typed as a string for debugging
    /// </summary>
    public string currentState = string.Empty;
    
    #region Components
    public ChickenAnimatorController MyAnim { get; private set; }
    
    public float maxDstForBuildingPlaceEmote = 8f;

    public int chessCount = 0;
    #endregion

    private ConstructionHandler constructionHandler = null;

    BoxCollider myCollider;
    private float lastCheck = 0;

    public bool isStuck = false;
    private Vector3 oldPosition = Vector3.zero;
    /// <summary>
    /// Minimum amount of movement for a chicken to not be "stuck"
    /// </summary>
    public float minDstToMove = 1f;

    /// <summary>
    /// Can the chicken change state of fsm
    /// </summary>
    public bool canChangeState = true;

    public Chicken ThisChicken { get; set; }
    public Transform myTransform { get; private set; }
    public ChickenMovement Movement { get; private set; }

    public float distanceToPoint = 0;

    public bool HasAgreedToTalk { get; set; }
    public GroupManager MyGroup { get { return Movement.Group; } set { Movement.Group = value; }}

    public AIInteractionPoint CurrentInteractionPoint { get => currentPoint;  set => currentPoint = value;}

    public IInteractionHelper CurrentInteractionHelper { get; set; }
    AIMovementBase IAI.Movement => Movement;

    public bool nipped { get; private set; }

    private float lastDanceEmote;

    public bool sliding;

    public SphereCollider groupTriggerCollider;

    public IState startState;
    #region UnityMessages

    private float timeBetweenEmotes = 5;

    private void Awake()
    {
        MyAnim = GetComponent<ChickenAnimatorController>();
        // Assign random number gen
        _rnd = new System.Random(UnityEngine.Random.Range(0, 100));
        myTransform = transform;

        // Assign actions
        myActions = GetComponent<Actions>();
        // Assign talk handler
        
        talkHandler = GetComponent<ChickenEmoteHandler>();
        talkHandler.anim = MyAnim;

        Movement = new ChickenMovement(this, GetComponentInChildren<GroupManager>());
        
        // Set values for lists 
        AddStates();

        eventManager = GetComponent<ChickenEventManager>();

        // Range with ints excludes the maximum, so each chicken stumbles at most once every 10 to
        // 34 seconds.
        minTimeBetweenStumbles = UnityEngine.Random.Range(10, 35);
    }

    float minTimeToChangeIdle = 1.5f;

    protected virtual void Start()
    {
        currentInteractionObjectIndex = 0;
        isPerching = false;
        HasAgreedToTalk = false;

        toGoTo = null;
        aiActive = true;

        peckTime = UnityEngine.Random.Range(1f, 2f);

        // Main menu chicks start in SpawnState and return before any handler subscription.
        // OnDisable skips unsubscribing for them, so they do not need ThisChicken.
        if (isMainMenuChick)
        {
            startState = SpawnState.instance;
        }

        InitializeFSM();

        if(isMainMenuChick)
        {
            return;
        }


        myBio = ThisChicken.myBio;

        // This must follow the assignment of myBio just above, because the boost reads
        // myBio.favType.
        AssignExtraChance();

        // Rename the object to the chicken's name
        transform.name = ThisChicken.Name;

        myCollider = GetComponent<BoxCollider>();
        constructionHandler = FindObjectOfType<ConstructionHandler>();

        constructionHandler.OnConstruct += OnNewBuilding;
        constructionHandler.BuildingDeleted += BuildingDeleted;

        ChickenHandler.instance.OnHatch += OnHatch;
        Movement.usingAStar = true;

        if(ThisChicken.isInCoop)
        {
            AIManager.ChickenEnterCoop(this);
        }
    }

    public void InitializeFSM()
    {
        _myStateMachiene = new StateMachiene();
        _myStateMachiene.InitFSM(startState, this);
    }

    void OnApplicationQuit()
    {


        // Unsubscribes first. A chicken still exiting the coop when the game quits is then put
        // back inside and marked isInCoop.
        OnDisable();
        if(currentState.Contains("ExitCoop"))
        {
            EnterCoop();
        }
    }

    private void OnDisable()
    {
        // Main menu chicks never subscribed in Start, so there is nothing to remove.
        if(isMainMenuChick)
        {
            return;
        }
        if (constructionHandler)
        {
            constructionHandler.BuildingDeleted -= BuildingDeleted;
            constructionHandler.OnConstruct -= OnNewBuilding;
        }

        ChickenHandler.instance.OnHatch -= OnHatch;
    }
    protected void FixedUpdate()
    {
        if (!aiActive)
        {
            return;
        }
        Movement.FixedUpdate(lockMovement);
    }

    float countResetTime = 3;
    /// <summary>
    /// Every frame check if we are in any trigger boxes that we can use to preform an action
    /// Then if we can preform an action start our timer
    /// </summary>
    protected virtual void Update()
    {
        if (!aiActive)
        {
            return;
        }
        // The FSM must update before CurrentState is read, because a state may change inside
        // UpdateFSM.
        _myStateMachiene.UpdateFSM();

        if(_myStateMachiene.CurrentState == null)
        {
            return;
        }
        currentState = _myStateMachiene.CurrentState.NameID;
   

        // While spawning, nothing below runs: no movement, stuck checks or state timeouts.
        if (currentState == SpawnState.instance.NameID)
        {
            return;
        }

        // A point at the world origin is treated as unset, so the chicken goes back to Wander.
        if (CurrentInteractionPoint != null && CurrentInteractionPoint.thisInteractionPoint == UnityEngine.Vector3.zero)
        {
            ChangeState(Wander.instance);
        }


        Movement.Update();
        distanceToPoint = Movement.dstToPathTarget;

        if(buddyChicken)
        {
            Movement.buddy = buddyChicken.Movement.myRigidbody;
        }

        // Main menu chicks still move, but skip the stuck, flight, timeout, bounds and stumble
        // logic below.
        if(isMainMenuChick)
        {
            return;
        }


        // The stuck check waits 5 seconds after start, then runs at most once every 2 seconds. It
        // is skipped while perching, because a perched chicken does not move.
        if (TimeOfDay.TotalTimeInSeconds > 5f && TimeOfDay.TotalTimeInSeconds - lastCheck > 2f && !isPerching)
        {
            if (CheckStuck())
            {
                if (!isFlying && !AtWantedLocation())
                {
                    BeginFlyToTarget();
                }
            }
            else
            {
                // Flying ends only once no group colliders overlap. If the chicken is already at
                // its target, the arrival radius is tightened and the rest of this frame's Update
                // is skipped.
                if (isFlying && MyGroup.intersectingColliders <= 0)
                {
                    if (AtWantedLocation())
                    {
                        Movement.Stats.maxDstToBeAtLocation = 0.3f;
                        return;
                    }
                    StopFlying();
                }
            }
        }


        if (isFlying)
        {

            if (Movement.dstToPathTarget < 3.5f)
            {
                Movement.Stats.slowDownDistance = 3.5f;
            }
            // && binds tighter than ||, so a kinematic rigidbody alone ends flight, while arriving
            // ends it only when no colliders overlap.
            if (Movement.myRigidbody.isKinematic || AtWantedLocation() && MyGroup.intersectingColliders <= 0)
            {
                StopFlying();
            }
        }


        // Any state other than Wander is abandoned after maxTimeInState seconds (40 by default),
        // but only while changeState is set, and ChangeState still honours canChangeState.
        if (TimeOfDay.TotalTimeInSeconds - timeStartState > maxTimeInState && currentState != Wander.instance.NameID && changeState)
        {
            ChangeState(Wander.instance);
        }



        AnimatorStateInfo stateInfo = MyAnim.myAnimator.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.tagHash == Animator.StringToHash("Flap"))
        {
            // normalizedTime is the fraction of the clip played, so the flap flag is cleared at
            // 85% of the clip.
            if (stateInfo.normalizedTime > 0.85f)
            {
                DisableAnimation("IsFlapping");
            }
        }

        if (FarmBoundsHandler.instance != null)
        {
            // Leaving the farm bounds forces the out of bounds state, except while deliberately
            // leaving the farm.
            if (currentState != LeaveFarm.instance.NameID && !FarmBoundsHandler.instance.CurrentFarmBounds.Contains(myTransform.position))
            {
                ChangeState(ChickenOutOfBounds.instance);
            }
        }



        // The stumble check runs once every minTimeBetweenStumbles seconds with a 10% chance.
        // Index 0 is a perch stumble and index 1 a running stumble. Moving faster than 0.6
        // overrides a perch stumble, and -1 means no stumble plays.
        if(TimeOfDay.TotalTimeInSeconds - lastStumbleCheck > minTimeBetweenStumbles)
        {
            lastStumbleCheck = TimeOfDay.TotalTimeInSeconds;
            if (DiceRoll(10))
            {
                int index = -1;

                if (isPerching)
                {
                    index = 0;
                    EndPerch();
                }
                if (Movement.myRigidbody.velocity.magnitude > 0.6f)
                {
                    index = 1;
                }


                if (index != -1)
                {
                    EnableAnimation("Stumble");
                    MyAnim.SetAnimatorFloat("StumbleNum", index);
                }
            }
        }
    }
    #endregion

    private void BuildingDeleted (BuildingInScene building)
    { 
        if(building == toGoTo)
        {
            // A sleeping chicken whose building is deleted restarts Sleep directly instead of
            // changing state, which bypasses both canChangeState and the same state check.
            if(currentState.Contains("Sleep"))
            {
                Sleep.instance.StartState(this);
                return;
            }


            ChangeState(Wander.instance);
            
            // EndPerch does not reparent or resume movement, so those steps follow it here.
            if (isPerching)
            {
                EndPerch();
                myTransform.parent = AIManager.AIManagerTransform();
                ResumeMovement();
                Movement.myRigidbody.useGravity = true;
            }

        }
    }

    private void OnNewBuilding(int buildingID)
    {
        // A building of the favourite type gets a love emote at any distance. Other buildings only
        // react within maxDstForBuildingPlaceEmote, and only those in the Fun category.
        if (GameController.instance.BaseBuildings[buildingID].aiHelperTyper == myBio.favType)
        {
            talkHandler.PlayEmote(EmoteType.Love, UnityEngine.Random.Range(0f, 1f));
            return;
        }

        Vector3 placePos = GameController.instance.Buildings[buildingID].buildingPosition.Value();

        float dst = UnityEngine.Vector3.Distance(placePos, myTransform.position);
        if (dst > maxDstForBuildingPlaceEmote)
        {
            return;
        }


        if (GameController.instance.BaseBuildings[buildingID].Category == Building.BCategory.Fun)
        {
            talkHandler.PlayEmote(EmoteType.Happy, UnityEngine.Random.Range(0f, 1f));
            return;
        }


    }

    private void OnHatch(int ID)
    {
        // Distance is measured from the last entry in AIManager.allAIInScene, so that list must
        // hold at least one AI when OnHatch fires.
        Vector3 placePos = AIManager.allAIInScene[AIManager.allAIInScene.Count-1 ].myTransform.position;

        float dst = UnityEngine.Vector3.Distance(placePos, myTransform.position);
        if (dst > maxDstForBuildingPlaceEmote)
        {
            return;
        }


        talkHandler.PlayEmote(EmoteType.Love, UnityEngine.Random.Range(0f, 1f));


    }

    public void PlayEmote(EmoteType type, float delay)
    {
        talkHandler.PlayEmote(type, delay);
    }

    private void AssignExtraChance()
    {
        if(myBio == null)
        {
            return;
        }
        // Both the default value and None mean there is no favourite, so no action is boosted.
        // Otherwise each matching action gains 15 percentage points.
        if (myBio.favType == default(AIInteractionEnum) || myBio.favType == AIInteractionEnum.None)
        {
            return;
        }

        for (int i = 0; i < myActions.myActions.Length; i++)
        {
            if(myActions.myActions[i].variables.objectReaquired == myBio.favType)
            {
                myActions.myActions[i].variables.chanceToHappen += 15;
            }
        }
    }

    public void EndSpawnState()
    {
        endSpawnState = true;
    }

    /// <summary>
    /// I need to change state to do somehting, get a good one
    /// </summary>
    public bool GetNextWanderLocation() 
    {
        if (CanPerformAction())
        {
            if (GetNextAction())
            {
                return true;
            }
        }

        Movement.MoveWanderTargetToRandomLocation();
        RequestPath();
 
        return false;
    }

    public void NewChess()
    {
        chessCount = 0;
    }
    public void NewChessTurn()
    {
        chessCount++;
    }

    public void SetTeamBuilding(BuildingInScene building)
    {
        toGoTo = building;
    }

    public bool ForceStopChess()
    {
        // Chess is stopped after more than 10 turns. NewChess resets the count.
        return chessCount > 10;
    }

    /// <summary>
    /// Get a new activity to do
    /// </summary>
    /// <returns></returns>
    bool GetNextAction()
    {
        // Next state
        int found = -1;
        // Highest roll
        int score = 0;
        // variables use
        ChickenAction p;
        for (int i = 0; i < myActions.myActions.Length; i++)
        {
            p = myActions.myActions[i];
            // We are performing an action from our manager ( say done by a player, just let it happen
            if (p.forceAction || p.lockToAction)
            {
                ChangeState(p.variables.name);
                lastAction = p;
                lastAction.forceAction = false;
                if (p.lockToAction)
                {
                    canChangeState = false;
                }
                return true;
            }

            // Every action that passes its own chance then competes on a second roll 0 to 99. The
            // highest roll wins, and on a tie the earlier index keeps it. A roll of 0 can never
            // beat the starting score of 0.
            if (DiceRoll(p.variables.chanceToHappen))
            {

                int result = DiceRoll();
                if (result > score)
                {
                    score = result;
                    found = i;
                }
            }

        }

        if (found == -1)
            return false;

        if (lastAction != null)
        {
            // If the winner is the same action as last time, nothing is chosen this call, and no
            // runner-up is tried.
            if (myActions.myActions[found] == lastAction)
            {
                return false;
            }
        }
        ChangeState(myActions.myActions[found].variables.name);
        lastAction = myActions.myActions[found];
        
        return true;
    }

    /// <summary>
    /// Send a request to the pathfinding agent for a new path
    /// </summary>
    public void RequestPath()
    {
        AStar.Path path = Movement.aStar.CurrentPath;

        // See if we already have a path, if we don't then request a new one
        if (path != null)
        {
            // An existing path is kept while its last look point lies within slowDownDistance of
            // the current target. For example, with 3.5 and a path ending 2 units from the target,
            // no new path is requested.
            if (Vector3.Distance(path.lookPoints[path.finishIndex], Movement.PathTarget().position) < Movement.Stats.slowDownDistance)
            {
                return;
            }
        }

        // Ok we are free to go GET A NEW PATH!
        Movement.GetNewPath();
    }

    /// <summary>
    /// See if our emote timer is up
    /// </summary>
    public bool CheckDanceEmote()
    {
        // Zero means no dance emote has played yet. After that, emotes are at least
        // timeBetweenEmotes seconds (5) apart.
        if(lastDanceEmote == 0)
        {
            return true;
        }

        return TimeOfDay.TotalTimeInSeconds - lastDanceEmote > timeBetweenEmotes;

    }

    public void PlayDanceEmote()
    {

        // If we are in a group, dance more than leader
        if (MyGroup.isLeader)
        {
            PlayEmote(EmoteType.Exclaim, 0f);
        }
        else
        {
            PlayEmote(EmoteType.Love, UnityEngine.Random.Range(1, 1.35f));
        }
        lastDanceEmote = TimeOfDay.TotalTimeInSeconds;
    }

    /// <summary>
    /// Roll a dice to see if we should preform an action
    /// </summary>
    /// <param name="chanceTo">1-100 which value do we need to at the very least be happening</param>
    /// <returns></returns>
    public bool DiceRoll(float chanceTo)
    {
        // Next(0, 100) yields 0 to 99, so chanceTo is a percentage: 45 passes 45 times in 100, any
        // value of 100 or more always passes, and 0 or below (such as the -1 set when leaving the
        // coop) never passes.
        return _rnd.Next(0, 100) < chanceTo;
    }

    /// <summary>
    /// Just return a random dice roll
    /// </summary>
    /// <returns></returns>
    public int DiceRoll()
    {
        return _rnd.Next(0, 100);
    }

    public void CantGetPath()
    {
        if(currentState == "Sleep" || isPerching)
        {
            return;
        }

        // A wandering chicken retargets to its own position. States named with Pumpkin or Coop
        // keep running, and anything else drops to Wander.
        if(currentState == "Wander")
        {
            Movement.MoveWanderTargetToLocation(myTransform.position, false);
            return;
        }

        if (!currentState.Contains("Pumpkin") && !currentState.Contains("Coop"))
        {
            ChangeState(Wander.instance);
        }
    }

    public bool AtWantedLocation()
    {
        return Movement.AtWantedLocation();
    }

    private bool CheckStuck()
    {
        // A zero oldPosition means no sample has been taken yet. The first call only records the
        // position and reports not stuck.
        if(oldPosition == Vector3.zero)
        {
            isStuck = false;
            oldPosition = myTransform.position;
            lastCheck = TimeOfDay.TotalTimeInSeconds;
            return isStuck;
        }

        // Moving less than minDstToMove (1 unit by default) since the last sample counts as stuck,
        // unless the rigidbody is kinematic, meaning movement was stopped on purpose.
        if ((myTransform.position - oldPosition).magnitude < minDstToMove)
        {
            if (!Movement.myRigidbody.isKinematic)
            {
                isStuck = true;
            }
            else
            {
                isStuck = false;
            }
        }
        else
        {
            isStuck = false;
        }
        oldPosition = myTransform.position;

        lastCheck = TimeOfDay.TotalTimeInSeconds;

        return isStuck;
    }

    public void DeRegisterAIToHelper()
    {
        AIInteractionManager.UnRegisterAIToHelper(CurrentInteractionHelper, this);
        CurrentInteractionPoint = null;
    }

    public void BeginNight()
    {
        for (int i = 0; i < myActions.myActions.Length; i++)
        {
            if (myActions.myActions[i].variables.name == "Sleep")
            {
                // Int Range excludes the maximum, so Sleep gets a 65 to 99 percent chance at
                // night.
                myActions.myActions[i].variables.chanceToHappen = UnityEngine.Random.Range(65, 100);
                return;
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (isMainMenuChick)
        {
            return;
        }

        if (collision.transform.name.Contains("Park") || collision.transform.name.Contains("Pond") || collision.transform.name.Contains("Patch") || collision.transform.name.Contains("Bush"))
        {
            Physics.IgnoreCollision(myCollider, collision.collider);
        }
    }

    /// <summary>
    /// Try to register to a helper of the building we want to go to
    /// </summary>
    /// <param name="buildingToGoTo"></param>
    /// <returns></returns>
    public bool BeginAction(BuildingInScene buildingToGoTo)
    {
        flyTimeSet = false;
        timeSet = false;
        lastCheck = TimeOfDay.TotalTimeInSeconds;
        // Collisions with the previous building were ignored so the chicken could enter it, and
        // are restored before switching. Parks are excluded.
        if (toGoTo != null)
        {
            if (toGoTo != buildingToGoTo)
            {
                if (!toGoTo.thisBuilding.Name.Contains("Park"))
                    Physics.IgnoreCollision(GetComponent<BoxCollider>(), toGoTo.GetComponent<Collider>(), false);
            }
        }


        if (buildingToGoTo != null)
        {
            // We want to power though! We want to go after our object!
            // Get the helper from the building we are going to
            if (buildingToGoTo.myHelpers.Length == 1)
            {
                CurrentInteractionHelper = buildingToGoTo.myHelpers[0];
            }
            if (CurrentInteractionHelper == null)
            {
                return false;
            }

            // Try to register to that helper
            if (AIInteractionManager.RegisterAIToHelper(CurrentInteractionHelper, this))
            {
                toGoTo = buildingToGoTo;
                // Get the next interaction point in the building
                currentPoint = AIInteractionManager.GetPoint(CurrentInteractionHelper, this);
                // Registration without a free point is undone at once, so the helper never keeps
                // an AI that has no point.
                if (currentPoint == null)
                {
                    AIInteractionManager.UnRegisterAIToHelper(CurrentInteractionHelper, this);
                    return false;
                }
                currentPoint.beingUsed = true;
                currentPoint.movingBack = false;
                // Ignore colliders betbeen the chicken and building so we actually get into the building
                Physics.IgnoreCollision(GetComponent<BoxCollider>(), toGoTo.GetComponent<Collider>(), true);
                return true;
            }
            else
            {
                toGoTo = null;
                return false;
            }
        }
        return false;
    }

    public void ResetTimer()
    {
        timeSet = false;
    }

    /// <summary>
    /// Do something inside a building, look for a new interaction point
    /// </summary>
    public void ContinueAction()
    {
        if (toGoTo == null)
        {
            return;
        }

        // The previous point is released before the next one is requested, so the same point can
        // be handed back. With no free point left the chicken returns to Wander.
        timeSet = false;
        // Clean out our index
        if(currentPoint != null)
            currentPoint.beingUsed = false;
        // Get the next interactoin point
        currentPoint = AIInteractionManager.GetPoint(CurrentInteractionHelper, this);

        if (currentPoint != null)
        {
            currentPoint.beingUsed = true;
            // Set target to wander target
            Movement.MoveWanderTargetToLocation(GetPointPosition(), false);
            RequestPath();
        }
        else
        {
            ChangeState(Wander.instance);
        }
    }

    public void RunAway()
    {
        ResumeMovement();
        Movement.Stats.currentSpeed = 3f;
        Movement.Stats.timeToReachTargetSpeed = 0.25f;
        Movement.Stats.maxAcceleration = 50;
    }

    public void GotNipped()
    {
        ResumeMovement();
        Movement.Stats.currentSpeed = 3f;
        Movement.Stats.timeToReachTargetSpeed = 0.25f;
        Movement.Stats.maxAcceleration = 50;
        MyAnim.EnableAnimation("IsFlapping");
        nipped = true;

    }
    public void StopNip()
    {
        ResumeMovement();
        Movement.aStar.RemovePath();
        Movement.Stats.currentSpeed = 1f;
        Movement.Stats.timeToReachTargetSpeed = 1.2f;
        Movement.Stats.maxAcceleration = 2f;
        Movement.Stats.slowDownDistance = 3.5f;
        nipped = false;
        DisableAnimation("IsFlapping");
    }

    public void BeginCheckFlyTo()
    {
        if(flyTimeSet)
        {
            return;
        }
        timeStartChecking = TimeOfDay.TotalTimeInSeconds;
        flyTimeSet = true;
    }

    public bool BeginFLy()
    {
        if(!isStuck)
        {
            return false;
        }
        // Flight is allowed only while stuck and more than timeTillFlyToPos seconds (10) after
        // BeginCheckFlyTo. BeginAction clears flyTimeSet so the clock restarts for each action.
        return TimeOfDay.TotalTimeInSeconds - timeStartChecking > timeTillFlyToPos;
    }

    public void BeginLeaveFarm()
    {
        ChangeState(LeaveFarm.instance);
        canChangeState = false;
    }

    /// <summary>
    /// Try to register this AI to the gate helper
    /// </summary>
    /// <returns></returns>
    public bool StartLeavingFarm()
    {
        InteractionHelperBase gateHelper = GameController.instance.GateHelper;
        if (AIInteractionManager.RegisterAIToHelper(gateHelper, this))
        {
            currentPoint = AIInteractionManager.GetPoint(gateHelper, this);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Return if we have just arrived at a target location
    /// </summary>
    /// <returns></returns>
    public bool ReachActionTarget()
    {
        // Returns true only on the first call after timeSet is cleared. That call stamps
        // _timeReachTarget, which WaitedLongEnough compares against _timeToWait, 5 seconds by
        // default.
        if (timeSet)
            return false;

        _timeReachTarget = TimeOfDay.TotalTimeInSeconds;
        timeSet = true;

        return true;
    }

    /// <summary>
    /// Trigger the peck animation if enough time has passed since the last one
    /// </summary>
    /// <returns></returns>
    public bool Peck()
    {
        // A lastPeck of 0 means never pecked. After that, pecks are spaced by peckTime, rolled
        // once at 1 to 2 seconds.
        if(TimeOfDay.TotalTimeInSeconds - lastPeck > peckTime || lastPeck == 0)
        {
            MyAnim.EnableAnimation("Peck");
            lastPeck = TimeOfDay.TotalTimeInSeconds;
            return true;
        }
        return false;
    }

    public void StopPeck()
    {
        MyAnim.DisableAnimation("Peck");
    }

    public void BeginStumble()
    {
        lockMovement = true;
        StopMovement();
    }

    /// <summary>
    /// Every value changed here (animation, layer, arrival radius, slowdown, gravity, group trigger
    /// radius and layer) is restored by StopFlying, so the two must be changed together.
    /// </summary>
    public void BeginFlyToTarget()
    {
        if (isFlying)
        {
            return;
        }
        EnableAnimation("Fly");
        gameObject.layer = 15;
        Movement.Stats.maxDstToBeAtLocation = 0.5f;
        Movement.Stats.slowDownDistance = -1;
        Movement.myRigidbody.useGravity = false;
        isFlying = true;

        groupTriggerCollider.radius = 0.25f;
        groupTriggerCollider.gameObject.layer = 19;

        MyGroup.AIFlying();
    }

    public void StopFlying()
    {
        if(!isFlying)
        {
            return;
        }

        DisableAnimation("Fly");
        gameObject.layer = 10;
        Movement.myRigidbody.useGravity = true;
        Movement.Stats.slowDownDistance = 3.5f;
        Movement.Stats.maxDstToBeAtLocation = 0.15f;
        isFlying = false;

        // Main menu chicks return before the group and trigger collider are restored, so those
        // keep the values set in BeginFlyToTarget.
        if (isMainMenuChick)
        {
            return;
        }
        MyGroup.AIStopFlying();

        groupTriggerCollider.radius = 4f;
        groupTriggerCollider.gameObject.layer = 13;

    }

    private int count = 0; 

    float lastResetCheck = 0;

    void AddStates()
    {
        // The array size must match the number of entries. ChangeState(string) finds states only
        // through this list by NameID, and GetState returns null for a name that is not here.
        states = new IState[23];
        states[0] = Wander.instance;
        states[1] = Eat.instance;
        states[2] = Drink.instance;
        states[3] = FollowChicken.instance;
        states[4] = TalkToChicken.instance;
        states[5] = Perch.instance;
        states[6] = PlayInPond.instance;
        states[7] = Sleep.instance;
        states[8] = CongaState.instance;
        states[9] = LeaveFarm.instance;
        states[10] = GroupLeaveFarm.instance;
        states[11] = TakeBath.instance;
        states[12] = JukeBox.instance;
        states[13] = PumpkinEvent.instance;
        states[14] = PlayInPool.instance;
        states[15] = ArcadeCabinet.instance;
        states[16] = RunToCoop.runToCoop;
        states[17] = DanceState.instace;
        states[18] = BiteChicken.instance;
        states[19] = ExitCoop.instance;
        states[20] = Chess.instance;
        states[21] = ChickenSelectedInMenu.instance;
        states[22] = PlayInPark.instance;
    }

    /// <summary>
    /// Change  FSM state 
    /// </summary>
    /// <param name="state"></param>
    public void ForceState(IState state)
    {
        // Unlike ChangeState, this ignores canChangeState, so it can still move an AI that
        // lockToAction or BeginLeaveFarm has locked. It still skips a change to the state already
        // running.
        if (_myStateMachiene == null || _myStateMachiene.CurrentState.NameID == state.NameID)
        {
            return;
        }

        _myStateMachiene.ChangeState(state);
        lastStateChangeTime = TimeOfDay.TotalTimeInSeconds;
        timeStartState = TimeOfDay.TotalTimeInSeconds;
    }

    /// <summary>
    /// Change our FSM state to a new state
    /// </summary>
    /// <param name="state"></param>
    public void ChangeState(IState state)
    {
        if (_myStateMachiene == null || _myStateMachiene.CurrentState.NameID == state.NameID || !canChangeState)
        {
            return;
        }

        _myStateMachiene.ChangeState(state);

        lastStateChangeTime = TimeOfDay.TotalTimeInSeconds;
        timeStartState = TimeOfDay.TotalTimeInSeconds;
    }

    /// <summary>
    /// Change state by string name
    /// </summary>
    /// <param name="name"></param>
    public void ChangeState(string name)
    {
        if(_myStateMachiene.CurrentState.NameID == name || !canChangeState)
        {
            return;
        }
        lastStateChangeTime = TimeOfDay.TotalTimeInSeconds;
        _myStateMachiene.ChangeState(GetState(name));
        timeStartState = TimeOfDay.TotalTimeInSeconds;
    }

    /// <summary>
    /// Find the state in list of states with same name as first parm
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    IState GetState(string name)
    {
        foreach (IState t in states)
        {
            if (t.NameID == name)
            {
                return t;
            }
        }

        return null;
    }

    /// <summary>
    /// Make sure we aren't loop performing the same task and also random dice roll
    /// </summary>
    /// <returns></returns>
    public bool CanPerformAction()
    {
        // No action is chosen in the first 3 seconds. After that it needs the wait since the last
        // task, or no task yet, plus a 45% roll.
        if(TimeOfDay.TotalTimeInSeconds < 3)
        {
            return false;
        }

        // Check enough time has passed since our last task
        if (TimeOfDay.TotalTimeInSeconds - _timeOfLastPerform > _minTimeToWait || _timeOfLastPerform == 0)
        {
            // Roll to see if we can actually go
            if (DiceRoll(45f))
                return true;
        }

        return false;
    }

    /// <summary>
    /// We left the the family farm
    /// </summary>
    public void LeftFarm()
    {
        // The chicken leaves its group and the gate helper before deactivating. SetActive(false)
        // then runs OnDisable, which drops the handler subscriptions.
        AIManager.RemoveChickenFromFarm(this);
        GroupManagement.AILeaveGroup(MyGroup, MyGroup.ThisAIsGroup());
        AIInteractionManager.UnRegisterAIToHelper(GameController.instance.GateHelper, this);
        // Set off stuff
        this.gameObject.SetActive(false); 
    }
    
    /// <summary>
    /// Look to see if we are inside a building, have we been there long enough
    /// </summary>
    public bool WaitedLongEnough()
    {
        // Before ReachActionTarget has stamped the arrival time, waiting never counts as long
        // enough.
        if (!timeSet)
        {
            return false;
        }
        return TimeOfDay.TotalTimeInSeconds - _timeReachTarget > _timeToWait; 
    }

    public BuildingInScene GetBuilding(AIInteractionEnum typeTag)
    {
        return GameController.instance.GetBuildingOfType(typeTag);
    }

    public BuildingInScene GetCoop()
    {
        return GameController.instance.GetCoop(ThisChicken.AssignedCoopID);
    }


    #region AIChickenStates

    public void BeginPoolJump()
    {
        // As with perching, the chicken is pinned to the point with gravity off. Interaction
        // points under an "AI Interaction" parent flap, and others fly.
        Movement.MoveWanderTargetToLocation(currentPoint.transform.parent.position, false);
        myTransform.parent = currentPoint.transform;
        myTransform.localPosition = Vector3.zero;
        Movement.myRigidbody.useGravity = false;
        StopMovement();

        if (CurrentInteractionPoint.transform.parent.name.Contains("AI Interaction"))
        {
            MyAnim.EnableAnimation("IsFlapping");
        }
        else
        {
            MyAnim.EnableAnimation("Fly");
        }
    }

    public void EndPoolJump()
    {
        myTransform.parent = AIManager.AIManagerTransform();
        Movement.myRigidbody.useGravity = true;
        ResumeMovement();
        MyAnim.DisableAnimation("Fly");
        MyAnim.EnableAnimation("Swim");
        // This picks the next point in the pool before the board is released.
        ContinueAction();

        DisableAnimation("IsFlapping");
        PoolInteractionHelper pool = CurrentInteractionHelper as PoolInteractionHelper;
        if (pool == null)
        {
            return;
        }
        pool.AIStopUsingBoard();

    }

    public void BeginPerch()
    {
        // Perching starts only when the point lies within 0.5 of the current path target, and only
        // once.
        if(isPerching || Vector3.Distance(currentPoint.thisInteractionPoint, Movement.PathTarget().position) > 0.5f)
        {
            return;
        }
        isPerching = true;
        // The chicken is parented to the point and pinned at its origin with gravity off, so it
        // rides the point until EndPerch.
        currentPoint = currentPoint.GetComponentInParent<AIInteractionPoint>();
        Movement.MoveWanderTargetToLocation(currentPoint.transform.parent.position, false);
        myTransform.parent = currentPoint.transform;
        myTransform.localPosition = Vector3.zero;
        Movement.myRigidbody.useGravity = false;

        StopMovement();
        MyAnim.EnableAnimation("IsFlapping");
        CurrentInteractionPoint.beingUsed = true;
    }

    /// <summary>
    /// Place chicken back onto ground
    /// </summary>
    public void EndPerch()
    {

        // The early return needs both conditions: not perching, and already under the AI manager
        // transform. A chicken still parented elsewhere continues.
        if(!isPerching && myTransform.parent == AIManager.AIManagerTransform())
        {
            return;
        }
        isPerching = false;
        if (CurrentInteractionPoint != null)
        {
            CurrentInteractionPoint.movingBack = true;
        }
        Movement.myRigidbody.useGravity = true;
        MyAnim.EnableAnimation("IsFlapping");
    }

    #endregion


    public void StopMovement()
    {
        Movement.StopMovement();
        // Int Range excludes the maximum, so the idle variant is 0 or 1. It is re-rolled at most
        // once every minTimeToChangeIdle seconds (1.5).
        if (TimeOfDay.TotalTimeInSeconds - lastIdleCheck > minTimeToChangeIdle || lastIdleCheck == 0)
        {
            MyAnim.SetAnimatorFloat("IdleNum", UnityEngine.Random.Range(0, 2));
            lastIdleCheck = TimeOfDay.TotalTimeInSeconds;
        }
    }

    /// <summary>
    /// We are wanting  to move again
    /// </summary>
    public bool ResumeMovement()
    {
        // Movement stays stopped while lockMovement is set by a stumble or a tap interaction.
        // Resuming resets lastCheck, so the pause is not counted as being stuck.
        if (!lockMovement && Movement.ResumeMovement())
        {
            lastCheck = TimeOfDay.TotalTimeInSeconds;
            return true;
        }

        return false;
    }

    #region Coop Code

    public void EnterCoop()
    {
        DeRegisterAIToHelper();
        // Deactivating the AI stops Update and FixedUpdate from doing anything until BeginExitCoop
        // sets aiActive again.
        aiActive = false;
        ThisChicken.isInCoop = true;
        Movement.OnAIDisable();
        AIManager.ChickenEnterCoop(this);
    }

    public void BeginExitCoop()
    {
        Physics.IgnoreCollision(GetCoop().GetComponent<Collider>(), GetComponent<Collider>());

        for (int i = 0; i < myActions.myActions.Length; i++)
        {
            if (myActions.myActions[i].variables.name == "Sleep")
            {
                // -1 can never pass DiceRoll, so Sleep is disabled after leaving the coop until
                // BeginNight sets it to 65 to 99 again.
                myActions.myActions[i].variables.chanceToHappen = -1;
                break;
            }
        }
        aiActive = true;
        ThisChicken.isInCoop = false;
    }

    #endregion

    /// <summary>
    /// Get position of where the target point is
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPointPosition()
    {
        if(currentPoint == null)
        {
            return UnityEngine.Vector3.zero;
        }
        return currentPoint.thisInteractionPoint;
    }

    /// <summary>
    /// Get the posotion of a target node from a world position
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public Node GetNode(Vector3 pos)
    {
        return Grid.instance.NodeFromWorldPoint(pos);
    }

    /// <summary>
    /// Try to find a buddy chicken that is not busy doing somthing else and request them
    /// </summary>
    public bool AssignGroup()
    {
        FindBuddy();
        if (buddyChicken == null)
        {
            return false;
        }

        if (buddyChicken.IsBusy())
        {
            return false;
        }

        if (buddyChicken.MyGroup.HasGroup())
        {
            // The 50 passed here is a percentage chance, matching DiceRoll. A refusal clears
            // buddyChicken so the next search starts fresh.
            if (!GroupManagement.RequestJoinGroup(this, buddyChicken, 50))
            {
                buddyChicken = null;
                return false;
            }

            return true;
        }

        if (!GroupManagement.RequestStartGroup(this, buddyChicken, 50, true))
        {
            buddyChicken = null;
            return false;
        }

        return true;

    }

    public void TargetObject()
    {
        if (toGoTo != null)
        {
            Movement.TargetObject(toGoTo.thisBuilding.buildingPosition.Value());
        }
    }

    public void TargetObject(Vector3 point)
    {
        Movement.TargetObject(point);
    }

    public void TargetObject(GameObject obj)
    {
        Movement.TargetObject(obj.transform.position);
    }

    public void TargetBuddy()
    {
        Movement.TargetObject(buddyChicken.myTransform.position);
    }

    public void StopTargeting()
    {
        Movement.StopTargeting();
    }
    bool flyTimeSet = false;
    public bool hasSpot = false;

    float peckTime;

    public void FindBuddy()
    {
        buddyChicken = AIManager.FindBuddy(this);
    }

    public bool FindBuddyToTalkTo()
    {
        FindBuddy();
        if(buddyChicken != null)
        {
            if(buddyChicken.WantsToTalk(this))
            {
                HasAgreedToTalk = true;
                if (GroupManagement.RequestStartGroup(this, buddyChicken, 100, false))
                {
                    return true;
                }
            }
            else
            {
                buddyChicken = null;
                return false;
            }
        }
        buddyChicken = null;

        return false;
    }

    /// <summary>
    /// Check if we are doing anything towards our main goals
    /// </summary>
    /// <returns></returns>
    public bool IsBusy()
    {
        // Any state other than Wander counts as busy, so such chickens refuse buddy requests.
        return _myStateMachiene.CurrentState != Wander.instance;
    }

    public void ToggleSteeringBehaviour(string name, bool on)
    {
        Movement.ActivateSteeringBehaviour(name, on);
    }

    /// <summary>
    /// Buddy chicken is alerting us that thier position has moved, follo them
    /// </summary>
    /// <param name="buddy"></param>
    public void UpdateFollowPosition(ChickenAI buddy)
    {
        if (buddy == null)
        {
            // With no buddy, only a group leader that has arrived picks a new random spot.
            if (MyGroup.isLeader)
            {
                if (AtWantedLocation())
                {
                    Movement.MoveWanderTargetToRandomLocation();
                }
            }
            return;
        }
        UnityEngine.Vector3 newFollowPos = UnityEngine.Vector3.zero;
        float targetOffset = 1f;

        newFollowPos = buddyChicken.myTransform.position;

        // The target is 1 unit behind the facing of the given buddy.
        Movement.MoveWanderTargetToLocation(newFollowPos - buddy.myTransform.forward * targetOffset, false);
    }

    private void UpdateFollowForLeader()
    {
        // So we can sit here and pause all AI, but it will just stop the chicken from leaving the group, we need to wait until we are the last and are waiting for chickens to respond 
        if (Movement.myRigidbody.isKinematic && MyGroup.CheckWeHaveAllAI())
        {
            ResumeMovement();
        }
    }

    /// <summary>
    /// Automatically find a new spot to get too
    /// </summary>
    public void UpdateFollowPosition()
    {
        if(MyGroup.isLeader)
        {
            UpdateFollowForLeader();
            return;
        }

        if(buddyChicken == null)
        {
            AssignBuddyChickenFromGroup();
            return;
        }

        if(MyGroup.ThisAIsGroup() == null)
        {
            return;
        }

        Vector3 newFollowPos = Vector3.zero;

        newFollowPos = buddyChicken.myTransform.position;

        float targetOffset = 0.8f;

        Vector3 direction = newFollowPos - myTransform.position;

        // The target stops 0.8 short of the buddy along the line from this chicken. For example, a
        // buddy 5 units away gives a target 4.2 units away.
        Movement.MoveWanderTargetToLocation(newFollowPos - direction.normalized * targetOffset, true);

    }

    public void ChooseTalkPos()
    {
        if(hasSpot || buddyChicken == null || !buddyChicken.Movement.myRigidbody.isKinematic)
        {
            if (!hasSpot && buddyChicken)
            {
                Movement.MoveWanderTargetToLocation(buddyChicken.myTransform.position, false);

            }
            return;
        }

        // Test new talk positions
        Vector2 randomTargetPos = UnityEngine.Random.insideUnitCircle;

        // Rejection sampling keeps only points in the ring from 0.9 to 1 around the buddy. About
        // 19% of samples qualify, so the loop ends quickly.
        while (randomTargetPos.magnitude < 0.9f)
        {
            randomTargetPos = UnityEngine.Random.insideUnitCircle;
        }


        Movement.MoveWanderTargetToLocation(buddyChicken.myTransform.position + new Vector3(randomTargetPos.x, 0, randomTargetPos.y), false);

        // The spot is kept once the buddy has stopped (kinematic). Until then, the target tracks
        // the buddy's position.
        if (buddyChicken.Movement.myRigidbody.isKinematic)
        {
            hasSpot = true;
        }
    }

    private void FoxScareChicken()
    {
        ResumeMovement();
        MyAnim.EnableAnimation("IsFlapping");
        Movement.Stats.currentSpeed = 2f;
        Movement.Stats.maxForce = 6f;
        Movement.Stats.timeToReachTargetSpeed = 0.5f;
    }
    private void StopFoxScare()
    {
        Movement.Stats.currentSpeed = 1f;
        Movement.Stats.maxForce = 4f;
        Movement.Stats.timeToReachTargetSpeed = 1.25f;
        MyAnim.DisableAnimation("IsFlapping");
    }

    public void LeaveGroup()
    {
        MyGroup.AbandonGroup();
    }

    public bool HasBuddy()
    {
        return buddyChicken != null;
    }

    public void SetBuddy(ChickenAI buddy)
    {
        buddyChicken = buddy;
    }

    public void ChangeTalk()
    {
        talkCount++;
        // After more than 10 talk turns the chicken goes back to Wander. ToggleTalkAnimation
        // resets the count.
        if(talkCount > 10)
        {
            ChangeState(Wander.instance);
        }
    }

    public bool WantsToTalk(ChickenAI requesting)
    {
        if(MyGroup.ThisAIsGroup() !=null)
        {
            // A full group refuses. A chicken that has already agreed, or a requester that has,
            // accepts. Otherwise only a wandering chicken can accept: always for its current
            // buddy, and 50% for anyone else.
            if(!MyGroup.ThisAIsGroup().canAllowMore)
            {
                return false;
            }
        }

        if (HasAgreedToTalk || requesting.HasAgreedToTalk)
        {
            return true;
        }

        if(_myStateMachiene.CurrentState != Wander.instance)
        {
            return false;
        }

        if (requesting == this || buddyChicken == this)
        {
            Debug.Log("IM requesting to talk to myself");
        }

        if (requesting == buddyChicken)
        {
            HasAgreedToTalk = true;
            return true;
        }

        if (DiceRoll(50f))
        {
            buddyChicken = requesting;
            HasAgreedToTalk = true;
            return true;
        }

        buddyChicken = null;
        return false;
    }

    private void AssignBuddyChickenFromGroup()
    {
        buddyChicken = MyGroup.GetBuddy();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("AIInteraction"))
        {
            _myStateMachiene.CurrentState.OnTrigger(this, other, true);
        }

        if (other.CompareTag("DanceCol"))
        {
            _myStateMachiene.CurrentState.OnTrigger(this, other, true);
        }

        if (other.CompareTag("Fox"))
        {
            FoxScareChicken();
        }

    }
    private void OnTriggerExit(Collider other)
    {
        if (_myStateMachiene == null)
        {
            return;
        }

        _myStateMachiene.CurrentState?.OnTrigger(this, other, false);

        if (other.CompareTag("Fox"))
        {
            StopFoxScare();
        }
    }

    public void EnableAnimation(string name)
    {
        MyAnim.EnableAnimation(name);
    }
    public void DisableAnimation(string name)
    {
        MyAnim.DisableAnimation(name);
    }

    public void ResetState(IState state)
    {
        _myStateMachiene.ChangeState(state);
    }

    public void StopStumble()
    {
        lockMovement = false;
        DisableAnimation("Stumble");
    }

    public bool IsTalking()
    {
        return talkHandler.talkInitialized;
    }

    public void ToggleTalkAnimation(bool on)
    {
        talkCount = 0;
        if (on)
        {
            if (MyGroup.myGroup != null)
            {
                talkHandler.InitializeTalk(MyGroup.isLeader);
            }
            else
            {
                talkHandler.InitializeTalk(true);
            }
        }
        else
        {
            talkHandler.StopTalk();
        }
    }

    public void ChickieSelectedInMenu()
    {
        if (currentState == "Spawn" || currentState == "ExitCoop")
        {
            return;
        }
        ChangeState(ChickenSelectedInMenu.instance);
    }

    public void ChickieDeSelectedInMenu()
    {
        ChangeState(Wander.instance);
    }

    /// <summary>
    /// Hit me so I can react
    /// </summary>
    /// <param name="drag"></param>
    public void ChickenTappedInScreen(bool drag)
    {
        // Taps are counted in windows of countResetTime seconds (3). Only the second tap in a
        // window reacts, and later taps do nothing until the window resets.
        if(TimeOfDay.TotalTimeInSeconds - lastResetCheck > countResetTime)
        {
            count = 0;
            lastResetCheck = TimeOfDay.TotalTimeInSeconds;
        }

        if ( currentState.Contains("Sleep"))
        {
            return;
        }

        count++;

        if (count == 2)
        {
            StopMovement();
            TargetObject(Camera.main.gameObject);
            // Movement stays locked while facing the camera until StopInteraction clears it.
            lockMovement = true;
            MyAnim.SetAnimatorFloat("InteractionNum", UnityEngine.Random.Range(0, 2));
            MyAnim.EnableAnimation("Interaction");
        }
    }

    /// <summary>
    /// Stop looking at the camera and get back to what you were doing (I wish it really worked this way)
    /// </summary>
    public void StopInteraction()
    {
        lastCheck = TimeOfDay.TotalTimeInSeconds;
        MyAnim.DisableAnimation("Interaction");
        lockMovement = false;
        ResumeMovement();
        StopTargeting();
    }

    public void TapHead()
    {
        if (currentState != "ExitCoop")
        {
            return;
        }
    }

    public void TapFeet()
    {
        if (currentState != "SelectedInMenu")
        {
            return;
        }

        if (MyAnim.myAnimator.GetBool("Dance"))
        {
            MyAnim.DisableAnimation("Dance");
        }
        else
        {
            MyAnim.SetAnimatorFloat("DanceNum", UnityEngine.Random.Range(0, 2));
            MyAnim.EnableAnimation("Dance");
        }
    }

    public void TapBod()
    {
        if (currentState != "SelectedInMenu")
        {
            return;
        }

        EnableAnimation("TapBod");
        PlayEmote(EmoteType.Love, 0.1f);

    }
    public void StopTapBod()
    {
        DisableAnimation("TapBod");
    }

    public void BeginSlide()
    {
        sliding = true;
    }

    #region Stumble Variables
    private float minTimeBetweenStumbles;
    private bool lockMovement = false;
    private float lastStumbleCheck = 0;

    #endregion
    #region Idle Values
    private float lastIdleCheck;
    #endregion
}
