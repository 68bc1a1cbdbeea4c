/*
 * Runs a farm game scene: each frame it reads mouse or touch input to pan, rotate and zoom a
 * Cinemachine-driven camera and to pick buildings, chickens or foxes by raycast, while a
 * fixed-timestep tick drains resource buildings, lays eggs and recomputes happiness. Farm totals
 * for space, food, water, happiness and egg worth are rebuilt by looping over the Buildings slot
 * array, where ID -1 marks an empty slot, and over assigned chickens, and the results are pushed
 * to uiHandler. Cash changes go through AddCash and RemoveCash so the displayed balance animates
 * toward the new value. LoadFromUserData restores a save, applies capped offline egg laying and
 * draining, then spawns the building prefabs and sets finishedLoading.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using TriTools;
using TMPro;
using System.Linq;
using Cinemachine;
using DG.Tweening;
using System.Globalization;
using Sirenix.OdinInspector;

public class GameController : MonoBehaviour
{
    public Camera MainCamera;
    public CinemachineVirtualCamera MainVirtualCamera;
    public CinemachineVirtualCamera ConstructionVirtualCamera;
    /// <summary>
    /// Raised to priority 12 while following a target, above both the main and construction cameras
    /// (10 and 9), and dropped to 8 when released.
    /// </summary>
    public CinemachineVirtualCamera TargetCamera;
    public Transform CameraHolder;
    /// <summary>
    /// This is the only canvas RaycastCareForUI tests, so UI on any other canvas does not stop
    /// clicks from reaching the scene.
    /// </summary>
    public GraphicRaycaster CanvasRaycaster;

    public ChickenHandler chickenHandler;
    public ConstructionHandler constructionHandler;
    public FarmBoundsHandler farmBoundsHandler;
    public TutorialHandler tutorialHandler;
    public AlertManager alertManager;
    public SaveLoadHandler saveLoadHandler;
    public MissionsHandler missionsHandler;
    public WeatherHandler weatherHandler;
    public ChickenMenu chickenMenu;

    /// <summary>
    /// Indexed by Building.PrefabPointID, which the AssignBuildingValues inspector button fills in
    /// by name matching.
    /// </summary>
    [ListDrawerSettings(ShowIndexLabels = true)]
    public BuildingPrefab[] BuildingPrefabs;

    /// <summary>
    /// Set to true only at the very end of LoadFromUserData, after buildings are spawned and the
    /// grid is updated.
    /// </summary>
    public bool finishedLoading;

    public LayerMask GroundMask;
    public LayerMask BuildingsMask;
    /// <summary>
    /// Used by SelectChicken; foxes must also be on these layers to be picked, because the fox
    /// check runs on the same hit.
    /// </summary>
    public LayerMask ChickensMask;
    /// <summary>
    /// Used for the first press raycast, so anything outside this mask counts as "nothing hit" and
    /// disables panning for that press.
    /// </summary>
    public LayerMask AnyMask;

    public Material DefaultMaterial;
    public Material OutlineMaterial;


    public InfoRingHandler InfoRing;
    public ChickenInfoPopup ChickInfoPopup;
    public UIHandler uiHandler;

    #region input

    /// <summary>
    /// Start overwrites whatever the inspector holds with false, so the touch branch of Update only
    /// runs if something sets this later.
    /// </summary>
    public bool useTouchControls = false;

    /// <summary>
    /// All three start false; Start sets them only when the tutorial object is inactive, otherwise
    /// the Unlock methods must be called.
    /// </summary>
    public bool panningUnlocked;
    public bool zoomingUnlocked;
    public bool rotatingUnlocked;

    public bool isPanning;

    public bool isRotating;

    public bool isZooming;

    public float panSpeed;

    public float mouseZoomSpeed;
    public float mouseRotateSpeed;

    public float touchZoomSpeed;
    public float touchRotateSpeed;

    public float zoomLerpSpeed;
    public float mouseZoomLerpSpeed;

    /// <summary>
    /// While set, ZoomCamera ignores scroll input and Update drives both lenses from
    /// zoomLockFromValue toward zoomLockToValue.
    /// </summary>
    public bool zoomLock;
    public float zoomLockTime = 1f;
    public float zoomLockSpeed = 1f;

    /// <summary>
    /// Progress of the zoom lock; it is also the Lerp t, so the lens reaches the target when this
    /// hits 1 even if zoomLockTime is longer.
    /// </summary>
    float zoomLockPTime;

    float zoomLockFromValue;
    float zoomLockToValue;

    /// <summary>
    /// Set on any frame with two touches while zooming is unlocked and cleared only when no finger
    /// (or three or more) is down, so lifting one finger after a pinch does not start a pan.
    /// </summary>
    bool wasZoomingLastFrame;
    /// <summary>
    /// Gate for pan and rotate; false when the last press hit UI or nothing in the scene, and the
    /// mouse path sets it back to true on every left-button release.
    /// </summary>
    bool canPan;

    /// <summary>
    /// True when the current single touch began within 0.35 seconds of the previous one; that touch
    /// then rotates instead of panning.
    /// </summary>
    bool doubleTapped;
    bool dragging;

    float doubleTapTime;
    float curTouchDist;
    float lastTouchDist;
    /// <summary>
    /// Cached pinch-zoom size; the touch path adjusts and writes this value rather than reading the
    /// lens back, so lens changes made elsewhere are not seen by it.
    /// </summary>
    float orthoSize;
    float newTouchDistance;
    float oldTouchDistance;
    float touchOffset;

    Vector3 newTouchDirection;

    Vector3 oldTouchDirection;
    Vector3 touchDirectionOffset;
    Vector3 initCameraRotation;
    Vector3 toCameraRotation;

    #endregion input

    #region camera

    public bool usingConstructionCam = false;
    public bool usingTargetCam = false;

    #endregion camera

    #region building

    float camAddAngle;
    float camFinalAngle;
    GameObject TempBuilding;
    int TempID;

    public Animator BuildingContentAnimator;

    [ListDrawerSettings(ShowIndexLabels = true)]
    public Building[] BaseBuildings;

    [ListDrawerSettings(Expanded = false)]
    public Building[] Buildings;

    public Building CurrentlyBuilding;

    /// <summary>
    /// Spawned scene objects for placed buildings, filled in LoadFromUserData; each entry links
    /// back to its slot through thisBuilding.
    /// </summary>
    public List<BuildingInScene> inScene = new List<BuildingInScene>();

    #endregion building

    #region resource stats

    /// <summary>
    /// Real balance; the displayed figure trails it through the LerpedCash fields.
    /// </summary>
    public long CurrentCash;
    /// <summary>
    /// Income of the most recent egg sale, not a running rate.
    /// </summary>
    public int CurrentIncome;
    public int TotalEggsSold;
    public int TotalMaxUpgrades;

    /// <summary>
    /// Value currently shown; Update moves it from FromLerpedCash to ToLerpedCash over one second.
    /// </summary>
    private long LerpedCash;
    private long FromLerpedCash;
    private long ToLerpedCash;
    private float LerpCashTimer;
    string CashString;
    NumberFormatInfo numberFormatInfo;

    public int MaxSpace;
    public int UsedSpace;
    /// <summary>
    /// Free chicken slots after subtracting living chickens and incubating eggs; it can go
    /// negative.
    /// </summary>
    public int AvaliableSpace;

    public int MaxFoodAvaliable;
    public int UsedFood;
    public int CurrentFoodAvaliable;

    public int MaxWaterAvaliable;
    public int UsedWater;
    public int CurrentWaterAvaliable;

    /// <summary>
    /// Scales only the happiness given by buildings, not the happiness from chickens or the global
    /// buff.
    /// </summary>
    public float HappinessMultiplier = 1f;
    public int BaseHappiness = 0;
    public int CurrentHappinessAdditive;
    public int CurrentUnhappiness;
    public int CurrentGlobalHappinessBuff;
    public int CurrentOverallHappiness;
    /// <summary>
    /// Kept between 0.1 and 10 by CalcHappiness.
    /// </summary>
    public float HappinessIncomeMulti;

    float HappinessNormalized;
    float HappinessBarWantedFill;
    float HappinessBarPrevFill;
    float UnhappinessBarWantedFill;
    float UnhappinessBarPrevFill;
    /// <summary>
    /// Seconds since CalcHappiness last chose new bar targets; used as the Lerp t for both bars.
    /// </summary>
    float HappinessBarLerpTime;
    float HappinessLerpValue;
    float UnhappinessLerpValue;

    /// <summary>
    /// Cash per egg sold; at least 1 plus the egg quality of assigned chickens and max-level
    /// building bonuses, as long as those are not negative.
    /// </summary>
    public float EggWorth = 1f;

    /// <summary>
    /// Count from the last tick of draining buildings that are fully empty; each one adds 5
    /// unhappiness.
    /// </summary>
    public int EmptyResourceBuildings;
    public int TotalDays;

    float TickTime;
    /// <summary>
    /// Seconds between ticks; ticks are checked in FixedUpdate, so the real interval rounds up to
    /// whole fixed steps.
    /// </summary>
    public float TickRate = 0.25f;

    #endregion resource stats

    #region user settings

    public bool SkipHatchAnims;
    public bool SkipDeleteMessages;

    #endregion user settings

    int OnScreenHash;

    bool BuildingsOnScreen;
    /// <summary>
    /// When set, the next SelectBuilding call clears it and does nothing else, which swallows
    /// exactly one selection.
    /// </summary>
    public bool LockRaySelection;

    private Ray inputRay;
    private RaycastHit inputRayHit;

    private PointerEventData UIEventData;
    /// <summary>
    /// Reused for every UI raycast and cleared before each one, so no list is allocated per press.
    /// </summary>
    private List<RaycastResult> UIRaycastResult = new List<RaycastResult>();

    #region input

    /// <summary>
    /// x is the smallest and y the largest orthographic size allowed; a smaller size means a closer
    /// view.
    /// </summary>
    public Vector2 ZoomBounds;
    /// <summary>
    /// x and y are the min and max local X of CameraHolder; PanBoundsZ does the same for Z.
    /// </summary>
    public Vector2 PanBoundsX;
    public Vector2 PanBoundsZ;

    float toZoomValue;
    RaycastHit zoomRayHit;
    Vector3 zoomPos;
    Vector3 zoomRayPos;

    Vector3 camMovePos = new Vector3();

    float scrollVal;
    float scrollPanVal;

    Vector3 dragStartPos;
    Vector3 camTransformPos;


    #endregion input

    //Misc
    public float dpiScale;


    /// <summary>
    /// Assigned in Start, so it is null for any script that reads it before this Start has run.
    /// </summary>
    public static GameController instance;

    #region events

    // Event UI
    public GameObject eventUIParent;
    public TextMeshProUGUI eventTitle;
    public TextMeshProUGUI eventDescription;
    public TextMeshProUGUI buttonText;

    /// <summary>
    /// When true, BeginEvent clears it and skips starting the next event once.
    /// </summary>
    bool eventJustFinished;

    #endregion events

    #region AI Stuff

    public InteractionHelperBase GateHelper;
    public AIInteractionPoint GateHelperPoint;

    #endregion AI Stuff

    #region options

    public Toggle ShadowToggle;
    public Toggle HatchSkipToggle;
    public Toggle DeletionSkipToggle;

    #endregion options

    #region init

    void Start()
    {
        // Keeps the game updating and ticking while the window is unfocused.
        Application.runInBackground = true;
        useTouchControls = false;

        instance = this;

        //Init to zoom in settings
        toZoomValue = MainVirtualCamera.m_Lens.OrthographicSize;

        //Number system init
        numberFormatInfo = new CultureInfo("en-US", false).NumberFormat;
        // Currency values formatted with this info show no cents.
        numberFormatInfo.CurrencyDecimalDigits = 0;

        // One pointer event is reused for every UI raycast; RaycastCareForUI only changes its
        // position.
        UIEventData = new PointerEventData(EventSystem.current);

        // With TickTime at 0, the immediate TickUpdate below runs and then schedules the next tick
        // TickRate seconds from now.
        TickTime = 0;

        //Show the starting cash (a load sets it again)
        SetLerpedCashToCash();
        //Initial update 
        TickUpdate();

        // Dont Press this ever, ever, ever.
        Input.simulateMouseWithTouches = false;

        // Animator parameter hash, computed once here.
        OnScreenHash = Animator.StringToHash("OnScreen");

        // Seeds pinch zoom from the inspector size and matches the construction camera to it, so
        // switching cameras does not change the zoom.
        orthoSize = MainVirtualCamera.m_Lens.OrthographicSize;
        ConstructionVirtualCamera.m_Lens.OrthographicSize = orthoSize;

        //Do a general space, food and water calculation
        CalcSpace();

        //Happiness calc
        CalcHappiness();

        //EggWorth calc
        CalcEggWorth();

        //Tutorial only allows wt to do the tut, then unlocks stuff
        if (tutorialHandler.gameObject.activeSelf == false)
        {
            // With no tutorial running, every camera control is available at once.
            UnlockRotating();
            UnlockPanning();
            UnlockZooming();
        }

        //User Settings Init
        if (PlayerPrefs.HasKey("HatchSkip"))
        {
            // A stored 1 means on; any other stored value or a missing key means off.
            if (PlayerPrefs.GetInt("HatchSkip") == 1)
            {
                SkipHatchAnims = true;
            }
            else
            {
                SkipHatchAnims = false;
            }
        }
        else
        {
            SkipHatchAnims = false;
        }

        // Same rule as the hatch setting: only a stored 1 turns delete messages off.
        if (PlayerPrefs.HasKey("DeleteSkip"))
        {
            if (PlayerPrefs.GetInt("DeleteSkip") == 1)
            {
                SkipDeleteMessages = true;
            }
            else
            {
                SkipDeleteMessages = false;
            }
        }
        else
        {
            SkipDeleteMessages = false;
        }
    }

    #endregion init

    /// <summary>
    /// PumpkinAttackEvent.instance must already exist when this component enables, because it is
    /// dereferenced here without a check.
    /// </summary>
    private void OnEnable()
    {
        //Subscribe to events
        PumpkinAttackEvent.instance.EventStarted += DisableFarmName;
        // The farm name field is locked for the length of a pumpkin attack and unlocked when it
        // ends.
        PumpkinAttackEvent.instance.EventEnded += EnableFarmName;
    }

    private void OnDisable()
    {
        //Unsubscribe from events
        PumpkinAttackEvent.instance.EventStarted -= DisableFarmName;
        PumpkinAttackEvent.instance.EventEnded -= EnableFarmName;
    }

    #region UI/Raycasting Update

    /// <summary>
    /// Order matters: cash and happiness animations and the zoom lock run every frame, then the
    /// method returns early while a building is grabbed or rotated, the target camera is active, or
    /// an item shop panel is open, and only after that is camera input read.
    /// </summary>
    void Update()
    {
        //Reset can pan if not touch controls, check it in touch here
        if (!useTouchControls && Input.GetMouseButtonUp(0))
        {
            // Runs before the early returns, so a release always re-enables panning even on frames
            // where input is ignored.
            canPan = true;
        }

        #region cash updates
        // Animation stops as soon as the shown value equals the target.
        if (LerpedCash != ToLerpedCash)
        {
            LerpCashTimer += Time.deltaTime;
            // The timer counts seconds and Lerp clamps t to 1, so the count takes one second:
            // going from 1,000 to 3,000, after 0.25 s it shows 1,500.
            LerpedCash = (long)Math.Round(Mathf.Lerp(FromLerpedCash, ToLerpedCash, LerpCashTimer));
            CashString = FormatNumber(LerpedCash);

            uiHandler.UpdateCashUI(CashString);
        }

        #endregion cash updates

        #region happiness update

        // Positive happiness grows the green bar and empties the other bar; zero or below does the
        // opposite.
        if(CurrentOverallHappiness > 0)
        {
            if (uiHandler.HappinessBar.fillAmount != HappinessBarWantedFill)
            {
                HappinessBarLerpTime += Time.deltaTime;
                // CalcHappiness resets the timer and start fills every tick, so with TickRate 0.25
                // each tick moves a bar at most a quarter of the remaining gap and the bar eases
                // toward its target.
                HappinessLerpValue = Mathf.Lerp(HappinessBarPrevFill, HappinessBarWantedFill, HappinessBarLerpTime);

                uiHandler.UpdateHappinessUI(HappinessLerpValue);
                
                // The other bar is only animated while it still shows something, which lets it
                // drain to zero.
                if (uiHandler.UnhappinessBar.fillAmount != 0)
                {
                    UnhappinessLerpValue = Mathf.Lerp(UnhappinessBarPrevFill, UnhappinessBarWantedFill, HappinessBarLerpTime);
                    uiHandler.UpdateUnhappinessUI(UnhappinessLerpValue);
                }
            }
        }
        else
        {
            // Keeps animating while either bar is off target, since the green bar must empty as
            // the red one fills.
            if (uiHandler.UnhappinessBar.fillAmount != UnhappinessBarWantedFill || uiHandler.HappinessBar.fillAmount != 0)
            {
                HappinessBarLerpTime += Time.deltaTime;
                UnhappinessLerpValue = Mathf.Lerp(UnhappinessBarPrevFill, UnhappinessBarWantedFill, HappinessBarLerpTime);

                uiHandler.UpdateUnhappinessUI(UnhappinessLerpValue);

                if (uiHandler.HappinessBar.fillAmount != 0)
                {
                    HappinessLerpValue = Mathf.Lerp(HappinessBarPrevFill, HappinessBarWantedFill, HappinessBarLerpTime);
                    uiHandler.UpdateHappinessUI(HappinessLerpValue);
                }
            }

        }

        #endregion happiness update

        #region zoom lock

        // The progress grows by deltaTime times zoomLockSpeed until it reaches zoomLockTime; with
        // both at 1, the zoom takes one second.
        if (zoomLock)
        {
            if (zoomLockPTime < zoomLockTime)
            {
                zoomLockPTime += Time.deltaTime * zoomLockSpeed;
            }
            else
            {
                zoomLock = false;
            }

            // Both lenses get the same size so the construction camera never shows a different
            // zoom.
            MainVirtualCamera.m_Lens.OrthographicSize = Mathf.Lerp(zoomLockFromValue, zoomLockToValue, zoomLockPTime);
            ConstructionVirtualCamera.m_Lens.OrthographicSize = Mathf.Lerp(zoomLockFromValue, zoomLockToValue, zoomLockPTime);
        }

        #endregion zoom lock

        #region Check if we are working with the grid, if we are return early
        // While placing or rotating a building or following a target, all camera motion flags are
        // cleared so nothing else thinks the camera is moving.
        if (constructionHandler.GrabbedObject || constructionHandler.GrabbedObjectFromButton || constructionHandler.Rotating || usingTargetCam)
        {
            canPan = false;
            isPanning = false;
            isRotating = false;
            isZooming = false;
            return;
        }

        // An item shop panel blocks camera input only outside construction mode.
        if (uiHandler.ShopPanelOpen && constructionHandler.IsConstructing == false && uiHandler.ShopPanelVariables.CurrentShopPanel.type == ShopPanelVars.ShopPanelType.Item)
        {
            canPan = false;
            isPanning = false;
            isRotating = false;
            isZooming = false;
            return;
        }
        #endregion working with grid check
        #region Update: Touch Controls
        if (useTouchControls)
        {
            #region Check those touches
            // One finger pans, or rotates after a double tap.
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);

                //Initial touch, raycast for stuff, then set pan to true
                if (touch.phase == TouchPhase.Began)
                {
                    // A touch that begins within 0.35 s of the previous touch start counts as a
                    // double tap; for example starts at 2.00 s and 2.30 s give a rotation drag.
                    if (Time.time < doubleTapTime + 0.35f)
                    {
                        doubleTapped = true;
                    }
                    else
                    {
                        doubleTapped = false;
                    }

                    doubleTapTime = Time.time;

                    //Initial ray for what we selected
                    inputRay = MainCamera.ScreenPointToRay(touch.position);
                   
                    //Check for UI
                    if (RaycastCareForUI(inputRay, 1000, AnyMask.value, out inputRayHit, touch.position))
                    {
                        // The drag origin is the press point, so PanCamera measures motion from
                        // where the finger landed.
                        dragStartPos = touch.position;
                        SelectBuilding(dragStartPos);

                        canPan = true;
                    }
                    else
                    {
                        canPan = false;
                    }
                }

                //Assign pan stuff
                if (canPan && !wasZoomingLastFrame)
                {
                    // Rotation ignores the pan unlock; RotateCamera checks its own unlock.
                    if (doubleTapped)
                    {
                        RotateCamera(touch);
                        isPanning = false;
                    }
                    else
                    {
                        isRotating = false;
                        isPanning = true;
                        PanCamera(touch.position);
                    }
                }
            }
            else if (Input.touchCount == 2)
            {
                // A second finger cancels any double-tap rotation in progress.
                doubleTapped = false;

                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                //Assign zooming is uh zooming unlocked
                if (zoomingUnlocked)
                {
                    // Set even if the fingers are not pinching, so any two-finger frame blocks the
                    // single-finger pan until all fingers lift.
                    wasZoomingLastFrame = true;

                    curTouchDist = Vector2.Distance(touchZero.position, touchOne.position);

                    // Dot of the two unit move directions; -0.8 or less means the fingers move
                    // nearly opposite (about 143 degrees or more apart), which is read as a pinch.
                    float gatherDir = Vector2.Dot(touchZero.deltaPosition.normalized, touchOne.deltaPosition.normalized);

                    if (gatherDir <= -0.8)
                    {
                        isZooming = true;

                        // Fingers moving apart shrink the orthographic size, which zooms in.
                        if (curTouchDist > lastTouchDist)
                        {
                            // The step is the length of the difference of the two finger deltas;
                            // deltas of (10,0) and (-10,0) with touchZoomSpeed 2 give 20 * 2 / 10
                            // = 4 units.
                            orthoSize -= Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * touchZoomSpeed / 10f;
                        }
                        else
                        {
                            orthoSize += Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * touchZoomSpeed / 10f;
                        }

                        // Only updated while pinching, so the first pinch frame compares against
                        // the distance from the last pinch.
                        lastTouchDist = curTouchDist;
                    }
                    else
                    {
                        isZooming = false;
                    }

                    // Clamped before applying, so the cached size never leaves ZoomBounds.
                    orthoSize = Mathf.Clamp(orthoSize, ZoomBounds.x, ZoomBounds.y);

                    MainVirtualCamera.m_Lens.OrthographicSize = orthoSize;
                    ConstructionVirtualCamera.m_Lens.OrthographicSize = orthoSize;
                }
            }
            else
            {
                // No fingers (or three or more) resets every touch gesture flag.
                isZooming = false;
                doubleTapped = false;
                wasZoomingLastFrame = false;
            }
            #endregion check those touches
        }
        #endregion Update: Touch Controls
        else
        {
        #region Update: Mouse Controls
        //Initial click, raycast
        if (Input.GetMouseButtonDown(0))
        {
            //Initial ray for what we selected
            inputRay = MainCamera.ScreenPointToRay(Input.mousePosition);

            //Check for UI
            if (RaycastCareForUI(inputRay, 1000, AnyMask.value, out inputRayHit, Input.mousePosition))
            {
                // The press point becomes the pan origin and the same point is used for selection.
                dragStartPos = Input.mousePosition;
                SelectBuilding(Input.mousePosition);

                canPan = true;
            }
            else
            {
                canPan = false;
            }
        }

        //Can pan
        if (canPan)
        {
            // Holding the left button pans; releasing it clears isPanning but canPan stays true
            // until the next press.
            if (Input.GetMouseButton(0))
            {
                isPanning = true;
                PanCamera(Input.mousePosition);
            }
            else
            {
                isPanning = false;
            }


            //Look around
            if (Input.GetMouseButton(1))
            {
                // Right-drag turns CameraHolder around its Y axis by the horizontal mouse axis
                // times mouseRotateSpeed.
                if (rotatingUnlocked)
                {
                    isRotating = true;
                    toCameraRotation = CameraHolder.eulerAngles;

                    toCameraRotation.y += Input.GetAxis("Mouse X") * mouseRotateSpeed;

                    CameraHolder.rotation = Quaternion.Euler(toCameraRotation);
                }
            }
            else
            {
                isRotating = false;
            }
        }

        //Zoom (Doesnt need anything with pan can check)
        scrollVal = Input.GetAxis("Mouse ScrollWheel");
        // Scroll zoom does not depend on canPan; ZoomCamera applies its own checks.
        ZoomCamera(scrollVal, mouseZoomSpeed);

        if (zoomingUnlocked)
        {
            // isZooming is true for any frame with scroll input and is left unchanged while
            // zooming is locked out.
            if (Mathf.Abs(scrollVal) > 0)
                isZooming = true;
            else
                isZooming = false;
        }
        #endregion Update: Mouse Controls
        }
    }

    #endregion UI/Raycasting Update
    
    #region Game Ticks / Game Loop 
    private void FixedUpdate()
    {
        // The tick is driven by FixedUpdate, so it runs at most once per fixed step even if
        // TickRate is shorter.
        if (Time.time >= TickTime)
        {
            TickUpdate();
        }
    }

    //Things that update every TickRate, that way not every frame the ENTIRE farm is calced
    //Things such as drains, happiness, food and water calcs, income calcs
    public void TickUpdate()
    {
        // Reset first because the loop below counts empty draining buildings afresh each tick.
        EmptyResourceBuildings = 0;

        for (int i = 0; i < Buildings.Length; i++)
        {
            if (Buildings[i].ID == -1)
                continue;

            // Only draining buildings flagged ShouldUpdate lose resources; a fully drained one
            // raises EmptyResourceBuildings, which CalcHappiness turns into unhappiness.
            if (Buildings[i].ShouldUpdate && Buildings[i].DoesDrain())
            {
                Buildings[i].UpdateDrains();

                if(Buildings[i].CompletelyDrained())
                {
                    //Completely drained, add 5 to unhappiness
                    EmptyResourceBuildings++;
                }
            }
        }

        // Eggs are laid before happiness is recalculated, so egg laying uses the previous tick's
        // lay speed, and CalcHappiness then updates it for the next tick.
        chickenHandler.LayEggs();
        CalcHappiness();

        // Scheduling from the current time means a late tick pushes later ticks back rather than
        // catching up.
        TickTime = Time.time + TickRate;
    }
    #endregion Game Ticks / Game Loop 

    #region Selling Eggs

    /// <summary>
    /// CoopID indexes Buildings, and that coop's egg storage is reset to empty before cash is paid.
    /// </summary>
    public int SellEggs(int Amount, int CoopID)
    {
        Buildings[CoopID].ResetUsedAmount(Building.GiveType.EggStorage);

        // Income rounds to the nearest whole cash; 12 eggs at EggWorth 1.5 give 18.
        CurrentIncome = Mathf.RoundToInt(Amount * EggWorth);

        FromLerpedCash = CurrentCash;
        LerpCashTimer = 0f; ;

        AddCash(CurrentIncome);
        // Counts eggs, not cash, toward the lifetime total.
        TotalEggsSold += Amount;

        return CurrentIncome;
    }

    #endregion Selling Eggs

    #region useful functions that generally return stuff

    #region Number Formatting

    //Converts a number from 1000000 to $1 Million, pass in a long as that had the most conversions
    public static string FormatNumber(long num)
    {
        // Values under a million, including negative ones, print in full with thousands
        // separators, for example "$950,000".
        if (num < 1000000)
            // Less than a million
            return string.Format("${0:#,0}", num);

        // Cuts the number down to its three leading digits; for 1,234,567 the log is about 6.09,
        // giving x = 10,000 and num = 1,230,000, which prints "$1.23M".
        long x = (long)Math.Pow(10, (int)Math.Max(0, Math.Log10(num) - 2));
        num = (num / x) * x;

        // The cut truncates, so 1,999,999 becomes 1,990,000 and shows "$1.99M" instead of rounding
        // up.
        if (num >= 1000000000000000)
            // Quadrillion
            return string.Format("${0:0.##}Qd", num / 1000000000000000.0);
        else if (num >= 1000000000000)
            // Trillion
            return string.Format("${0:0.##}T", num / 1000000000000.0);
        else if (num >= 1000000000)
            // Billion
            return string.Format("${0:0.##}B", num / 1000000000.0);
        else if (num >= 1000000)
            // Million
            return string.Format("${0:0.##}M", num / 1000000.0);
        else
            // Whatever is below 1000000, just add the comma ints
            return string.Format("${0:#,0}", num);
    }

    /// <summary>
    /// Same suffixes without "$" and without the cut, so "0.##" rounds: 1,999,999 prints "2M" here
    /// but "$1.99M" in FormatNumber.
    /// </summary>
    public static string FormatNumberNoCash(long num)
    {
        if (num >= 1000000000000000)
            // Quadrillion
            return (num / 1000000000000000.0).ToString("0.##") + "Qd";
        else if (num >= 1000000000000)
            // Trillion
            return (num / 1000000000000.0).ToString("0.##") + "T";
        else if (num >= 1000000000)
            // Billion
            return (num / 1000000000.0).ToString("0.##") + "B";
        else if (num >= 1000000)
            // Million
            return (num / 1000000.0).ToString("0.##") + "M";
        else
            // Whatever is below 1000000, just add the comma ints
            return string.Format("{0:n0}", num);
    }

    #endregion Number Formatting

    /// <summary>
    /// Returns true only when no UI element on CanvasRaycaster is under UIPos and the physics ray
    /// hits something in the mask within 1000 units; rayHit is always assigned, as a default hit
    /// when false.
    /// </summary>
    public bool RaycastCareForUI(Ray theRay, float maxDistance, LayerMask mask, out RaycastHit rayHit, Vector3 UIPos)
    {
        UIEventData.position = UIPos;
        UIRaycastResult.Clear();

        CanvasRaycaster.Raycast(UIEventData, UIRaycastResult);
        RaycastHit tempHit = new RaycastHit();

        // Any UI hit wins, so clicks on panels never select or pan the scene behind them.
        if (UIRaycastResult.Count > 0)
        {
            rayHit = tempHit;
            return false;
        }

        if (Physics.Raycast(theRay, out tempHit, 1000f, mask.value))
        {
            rayHit = tempHit;
            return true;
        }

        rayHit = tempHit;
        return false;
    }

    #endregion useful functions that return a value


    #region Buildings Calculating

    public void CalcCurrentIncome()
    {

    }

    /// <summary>
    /// UsedSpace is the number of living chickens of the three rarities; MaxSpace sums the space
    /// given by every occupied slot.
    /// </summary>
    public void CalcSpace()
    {
        UsedSpace = chickenHandler.ChickenAmountNormal + chickenHandler.ChickenAmountRare + chickenHandler.ChickenAmountGolden;
        MaxSpace = 0;

        for (int i = 0; i < Buildings.Length; i++)
        {
            //Skip this bad boi
            if (Buildings[i].ID == -1)
                continue;

            if ((Buildings[i].Gives != null) && Buildings[i].DoesGive(Building.GiveType.Space))
            {
                MaxSpace += Buildings[i].GiveAmountOf(Building.GiveType.Space);
            }
        }

        AvaliableSpace = MaxSpace - UsedSpace;
        // Each incubating egg reserves a slot: 20 space with 15 chickens and 2 eggs leaves 3.
        AvaliableSpace -= chickenHandler.currentIncubatingEggs;

        uiHandler.UpdateSpaceUI(AvaliableSpace);
        uiHandler.UpdateChickensUI(UsedSpace);
    }

    //Calculates how happy we are classwide
    public void CalcHappiness()
    {
        // Unhappiness starts from crowding and empty resource buildings, buildings and chickens
        // add or subtract, and the total drives both the income multiplier and the bar targets.
        CurrentHappinessAdditive = 0;
        int GiveAmount;

        float UsedSpaceFloat = UsedSpace;

        // Crowding costs more on small farms: 10 chickens at farm level 0 give floor(10 * 1.45) =
        // 14, at level 2 floor(10 * 1.15) = 11.
        CurrentUnhappiness = Mathf.FloorToInt(UsedSpaceFloat * (1 + (0.45f / (farmBoundsHandler.CurrentFarmLevel + 1))));
        
        // Every fully drained building counted by the last tick adds 5.
        CurrentUnhappiness += EmptyResourceBuildings * 5;

        for (int i = 0; i < Buildings.Length; i++)
        {
            if (Buildings[i].ID == -1)
                continue;

            if (Buildings[i].Gives != null && Buildings[i].DoesGive(Building.GiveType.Happiness))
            {
                GiveAmount = Buildings[i].GiveAmountOf(Building.GiveType.Happiness);

                if (GiveAmount > 0)
                {
                    CurrentHappinessAdditive += Buildings[i].GiveAmountOf(Building.GiveType.Happiness);
                }
                else if (GiveAmount < 0)
                {
                    // A negative happiness gift is subtracted, so its size is added to
                    // unhappiness; a gift of -3 adds 3.
                    CurrentUnhappiness -= Buildings[i].GiveAmountOf(Building.GiveType.Happiness);
                }
            }
        }

        // The multiplier is applied here, before chicken happiness is added, so it only scales
        // building happiness.
        CurrentHappinessAdditive = Mathf.RoundToInt(CurrentHappinessAdditive * HappinessMultiplier);

        //Go through all our chickens and calc additives
        for (int i = 0; i < chickenHandler.Chickens.Length; i++)
        {
            // Only chickens with isAssigned set are counted; positive affectors add happiness and
            // negative ones add their size to unhappiness.
            if (chickenHandler.Chickens[i].isAssigned)
            {
                if (chickenHandler.Chickens[i].HappinessAffector < 0)
                {
                    CurrentUnhappiness -= chickenHandler.Chickens[i].HappinessAffector;
                }
                else if (chickenHandler.Chickens[i].HappinessAffector > 0)
                {
                    CurrentHappinessAdditive += chickenHandler.Chickens[i].HappinessAffector;
                }
            }
        }

        // Capped at 100 before and after adding the global buff, so the buff cannot lift the total
        // above 100 but has no lower limit applied.
        CurrentOverallHappiness = BaseHappiness + CurrentHappinessAdditive - CurrentUnhappiness;
        CurrentOverallHappiness = Mathf.Min(100, CurrentOverallHappiness);

        CurrentOverallHappiness += CurrentGlobalHappinessBuff;
        CurrentOverallHappiness = Mathf.Min(100, CurrentOverallHappiness);

        float happinessFloat = CurrentOverallHappiness;

        // Each happiness point adds 0.1: 50 gives 6, 100 would give 11 but is clamped to 10, and
        // -20 gives -1, which is clamped to 0.1.
        HappinessIncomeMulti = 1 + (happinessFloat / 10);
        HappinessIncomeMulti = Mathf.Clamp(HappinessIncomeMulti, 0.1f, 10f);

        //Update the UI

        //Calc works out how we should draw this
        if(CurrentOverallHappiness > 0)
        {
            // Targets are fractions of 100; 40 happiness aims the green bar at 0.4 and the red bar
            // at 0, starting from whatever each bar shows now.
            HappinessNormalized = happinessFloat / 100f;

            UnhappinessBarWantedFill = 0f;
            UnhappinessBarPrevFill = uiHandler.UnhappinessBar.fillAmount;

            HappinessBarWantedFill = HappinessNormalized;
            HappinessBarPrevFill = uiHandler.HappinessBar.fillAmount;

            HappinessBarLerpTime = 0f;
        }
        else
        {
            // Zero also lands here; -30 aims the red bar at 0.3 and the green bar at 0.
            HappinessNormalized = Mathf.Abs(happinessFloat) / 100f;

            HappinessBarWantedFill = 0f;
            HappinessBarPrevFill = uiHandler.HappinessBar.fillAmount;

            UnhappinessBarWantedFill = HappinessNormalized;
            UnhappinessBarPrevFill = uiHandler.UnhappinessBar.fillAmount;

            HappinessBarLerpTime = 0f;
        }

        // Egg lay speed depends on the new happiness, so it is recalculated after every change.
        chickenHandler.CalculateEggLaySpeed();
    }

    /// <summary>
    /// Starts at 1 and adds each assigned chicken's EggQuality plus the float bonus of each
    /// max-level building whose bonus type is EggQuality; two chickens at 0.2 and one such bonus of
    /// 0.5 give 1.9.
    /// </summary>
    public void CalcEggWorth()
    {
        float worth = 1f;

        for (int i = 0; i < chickenHandler.Chickens.Length; i++)
        {
            if (chickenHandler.Chickens[i].isAssigned)
            {
                worth += chickenHandler.Chickens[i].EggQuality;
            }
        }

        for (int i = 0; i < Buildings.Length; i++)
        {
            if(Buildings[i].ID == -1)
                continue;

            if (Buildings[i].AtMaxLevel && Buildings[i].GiveMaxLevelBonus)
            {
                if(Buildings[i].MaxLevelBonus.Type == Building.GiveType.EggQuality)
                {
                    worth += Buildings[i].MaxLevelBonus.FloatGiveAmount;
                }
            }
        }

        EggWorth = worth;
    }

    /// <summary>
    /// Available food is total capacity minus what assigned chickens eat minus what incubating eggs
    /// will need, so it can go negative.
    /// </summary>
    public void CalcFood()
    {
        MaxFoodAvaliable = 0;

        for (int i = 0; i < Buildings.Length; i++)
        {
            //Skip this bad boi
            if (Buildings[i].ID == -1)
                continue;

            if ((Buildings[i].Gives != null) && Buildings[i].DoesGive(Building.GiveType.Food))
            {
                MaxFoodAvaliable += Buildings[i].GiveAmountOf(Building.GiveType.Food);
            }
        }

        UsedFood = 0;

        for (int i = 0; i < chickenHandler.Chickens.Length; i++)
        {
            if (chickenHandler.Chickens[i].isAssigned)
            {
                UsedFood += chickenHandler.Chickens[i].FoodNeeded;
            }
        }

        CurrentFoodAvaliable = MaxFoodAvaliable - UsedFood;
        // Incubating eggs reserve their future food need now, like reserved space in CalcSpace.
        CurrentFoodAvaliable -= chickenHandler.currentIncubatingFoodNeed;

        uiHandler.UpdateFoodUI(CurrentFoodAvaliable);
    }

    /// <summary>
    /// Works like CalcFood with water capacity, chicken water needs and the incubating water
    /// reserve.
    /// </summary>
    public void CalcWater()
    {
        MaxWaterAvaliable = 0;

        for (int i = 0; i < Buildings.Length; i++)
        {
            //Skip this bad boi
            if (Buildings[i].ID == -1)
                continue;

            if ((Buildings[i].Gives != null) && Buildings[i].DoesGive(Building.GiveType.Water))
            {
                MaxWaterAvaliable += Buildings[i].GiveAmountOf(Building.GiveType.Water);
            }
        }

        UsedWater = 0;

        for (int i = 0; i < chickenHandler.Chickens.Length; i++)
        {
            if (chickenHandler.Chickens[i].isAssigned)
            {
                UsedWater += chickenHandler.Chickens[i].WaterNeeded;
            }
        }

        CurrentWaterAvaliable = MaxWaterAvaliable - UsedWater;
        CurrentWaterAvaliable -= chickenHandler.currentIncubatingWaterNeeded;

        uiHandler.UpdateWaterUI(CurrentWaterAvaliable);
    }

    /// <summary>
    /// Space is computed before happiness because CalcHappiness reads UsedSpace; egg worth, food
    /// and water are independent of the others.
    /// </summary>
    public void CalcAllResources()
    {
        CalcSpace();
        CalcEggWorth();
        CalcFood();
        CalcWater();

        CalcHappiness();
        CalcCurrentIncome();

        uiHandler.UpdateFarmInfoStats();
    }

    #endregion Buildings Calculating

    #region Camera Control Functions

    #region Panning and Rotating

    //Called for mouse controls
    //dragStartPos = where our last touch was
    //newPos = where out touch is currently
    void PanCamera(Vector3 newPanPos)
    {
        // Moves CameraHolder by the drag since the previous frame, scaled by zoom, and keeps it
        // inside the pan bounds.
        if (panningUnlocked == false)
            return;

        // Start minus current makes the view follow the finger; viewport units make the move
        // independent of screen resolution.
        Vector3 dragDelta = MainCamera.ScreenToViewportPoint(dragStartPos - newPanPos);

        camMovePos.x = dragDelta.x;
        camMovePos.y = 0;
        camMovePos.z = dragDelta.y;


        Vector3 groundMove = new Vector3();
        // The viewport X and Y drag are passed as X and Z on the XZ plane together with the
        // virtual camera to TriToolHub.CreateVector3, and groundMove is used as the step.
        TriToolHub.CreateVector3(camMovePos.x, camMovePos.z, 1, TriToolHub.AxisPlane.XZ, MainVirtualCamera.gameObject, out groundMove);

        camTransformPos = CameraHolder.transform.localPosition;

        // Scaling by half the orthographic size keeps drag speed in step with zoom: at size 20 the
        // same drag moves twice as far as at size 10.
        camTransformPos.x += (groundMove.x * panSpeed) * (MainVirtualCamera.m_Lens.OrthographicSize / 2f);
        camTransformPos.z += (groundMove.z * panSpeed) * (MainVirtualCamera.m_Lens.OrthographicSize / 2f);

        // Clamped after adding the step, so dragging past an edge leaves the camera pinned at that
        // edge.
        camTransformPos.x = Mathf.Clamp(camTransformPos.x, PanBoundsX.x, PanBoundsX.y);
        camTransformPos.z = Mathf.Clamp(camTransformPos.z, PanBoundsZ.x, PanBoundsZ.y);

        CameraHolder.transform.localPosition = camTransformPos;

        // The current point becomes the next origin, so each frame applies only its own motion.
        dragStartPos = newPanPos;
    }


    #endregion Panning and Rotating

    #region New Zooming

    //speed = mouseZoomSpeed
    void ZoomCamera(float offset, float speed)
    {
        //If zooming is locked, cry
        if (zoomingUnlocked == false)
            return;

        //if offset is 0, cry
        if (offset == 0)
            return;

        // Ya fuckin cunt, obvious as meself
        if (zoomLock)
            return;

        // Scroll zoom is skipped while zooming is locked out, the offset is zero, a zoom lock is
        // running or any UI panel is open.
        if (uiHandler.AnyPanelOpen)
            return;

        //Math the level, then set it
        float newSize = Mathf.Clamp(MainVirtualCamera.m_Lens.OrthographicSize - offset * speed, ZoomBounds.x, ZoomBounds.y);

        // The mouse path sets the new size at once: size 10, scroll 0.1 and speed 20 give 8,
        // clamped to ZoomBounds, and both lenses are set together.
        if(useTouchControls == false)
        {
            MainVirtualCamera.m_Lens.OrthographicSize = newSize;
            ConstructionVirtualCamera.m_Lens.OrthographicSize = newSize;
        }
        else
        {
            float lerpedSize = Mathf.Lerp(MainVirtualCamera.m_Lens.OrthographicSize, newSize, Time.deltaTime * mouseZoomLerpSpeed);

            MainVirtualCamera.m_Lens.OrthographicSize = lerpedSize;
            ConstructionVirtualCamera.m_Lens.OrthographicSize = lerpedSize;
        }
    }

    void ZoomCameraMouse()
    {
        //If zooming is locked, no go
        if (zoomingUnlocked == false)
            return;

        // Ya fuckin cunt, obvious as meself
        if (zoomLock)
            return;

        if (uiHandler.AnyPanelOpen)
            return;

        //Poggies, we got something
        if (scrollVal != 0)
        {
            toZoomValue -= scrollVal * mouseZoomSpeed;
            toZoomValue = Mathf.Clamp(toZoomValue, ZoomBounds.x, ZoomBounds.y);


            if (isPanning == false && (toZoomValue > ZoomBounds.x && toZoomValue < ZoomBounds.y))
            {
                //Raycast for the position
                if (Physics.Raycast(MainCamera.ScreenPointToRay(Input.mousePosition), out zoomRayHit, 1000f, GroundMask, QueryTriggerInteraction.Ignore))
                {
                    float zoomFactor = 1f / MainVirtualCamera.m_Lens.OrthographicSize * (scrollVal * mouseZoomSpeed);

                    zoomPos = CameraHolder.transform.localPosition;

                    zoomRayPos = zoomRayHit.point;
                    zoomRayPos.x = Mathf.Clamp(zoomRayPos.x, PanBoundsX.x, PanBoundsX.y);
                    zoomRayPos.z = Mathf.Clamp(zoomRayPos.z, PanBoundsZ.x, PanBoundsZ.y);
                    zoomRayPos.y = 0;

                    zoomPos += (zoomRayHit.point - zoomPos) * zoomFactor;
                    zoomPos.y = 0;

                    CameraHolder.transform.localPosition = zoomPos;
                }
            }
        }

        MainVirtualCamera.m_Lens.OrthographicSize = toZoomValue;
        ConstructionVirtualCamera.m_Lens.OrthographicSize = toZoomValue;
    }


    /// <summary>
    /// Starts a timed zoom from the current main lens size to toZoom; Update plays it, and scroll
    /// zoom is ignored until it ends.
    /// </summary>
    public void ZoomLockCamera(float toZoom)
    {
        zoomLockToValue = toZoom;
        zoomLockFromValue = MainVirtualCamera.m_Lens.OrthographicSize;
        zoomLockPTime = 0;
        zoomLock = true;
    }

    #endregion New Zooming

    #region New Rotating

    /// <summary>
    /// Turns CameraHolder around Y by the touch's horizontal movement this frame times
    /// touchRotateSpeed.
    /// </summary>
    void RotateCamera(Touch theTouch)
    {
        if (rotatingUnlocked == false)
            return;

        isRotating = true;
        // Only horizontal finger motion rotates; vertical motion is ignored.
        float applyAmount = theTouch.deltaPosition.x;

        toCameraRotation = CameraHolder.eulerAngles;

        toCameraRotation.y += applyAmount * touchRotateSpeed;

        CameraHolder.rotation = Quaternion.Euler(toCameraRotation);
    }

    #endregion New Rotating

    #region Camera Switching

    /// <summary>
    /// Flips between main and construction cameras by swapping priorities 10 and 9; nothing happens
    /// while the target camera is active.
    /// </summary>
    public void ToggleConstructionCamera()
    {
        if (usingTargetCam)
            return;

        if (usingConstructionCam)
        {
            MainVirtualCamera.m_Priority = 10;
            ConstructionVirtualCamera.m_Priority = 9;

            usingConstructionCam = false;
            return;
        }

        if (!usingConstructionCam)
        {
            MainVirtualCamera.m_Priority = 9;
            ConstructionVirtualCamera.m_Priority = 10;

            usingConstructionCam = true;
            return;
        }
    }

    /// <summary>
    /// Sets the camera mode explicitly; asking for the mode already active, or any switch while the
    /// target camera is active, changes nothing.
    /// </summary>
    public void SwitchConstructionCamera(bool ToConstructionCamera)
    {
        if (usingTargetCam)
            return;

        if (ToConstructionCamera)
        {
            if (usingConstructionCam)
                return;

            MainVirtualCamera.m_Priority = 9;
            ConstructionVirtualCamera.m_Priority = 10;

            usingConstructionCam = true;
        }
        else if (!ToConstructionCamera)
        {
            if (!usingConstructionCam)
                return;

            MainVirtualCamera.m_Priority = 10;
            ConstructionVirtualCamera.m_Priority = 9;

            usingConstructionCam = false;
        }
    }

    /// <summary>
    /// Flips state without checking it, so the target argument is only used when turning the target
    /// camera on.
    /// </summary>
    public void ToggleTargetCamera(Transform target)
    {
        usingTargetCam = !usingTargetCam;

        if (usingTargetCam)
        {
            TargetCamera.m_Follow = target;
            TargetCamera.m_Priority = 12;
        }
        else
        {
            TargetCamera.m_Priority = 8;
            TargetCamera.m_Follow = null;
        }
    }

    /// <summary>
    /// Does nothing when already in the requested state, so repeated calls do not reassign the
    /// follow target.
    /// </summary>
    public void SwitchTargetCamera(bool toTargetCam, Transform target)
    {
        if (usingTargetCam == toTargetCam)
            return;

        usingTargetCam = toTargetCam;

        if (usingTargetCam)
        {
            TargetCamera.m_Follow = target;
            TargetCamera.m_Priority = 12;
        }
        else
        {
            TargetCamera.m_Priority = 8;
            TargetCamera.m_Follow = null;
        }
    }

    #endregion Camera Switching

    #region Camera Unlocking
    public void UnlockPanning()
    {
        panningUnlocked = true;
    }

    public void UnlockZooming()
    {
        zoomingUnlocked = true;
    }

    public void UnlockRotating()
    {
        rotatingUnlocked = true;
    }

    #endregion CAmera Unlocking

    #endregion Camera Control Functions

    #region User Interaction with the Scene
    /// <summary>
    /// Selection is skipped while a shop panel is open, a pumpkin attack is active or a chicken is
    /// being rehomed.
    /// </summary>
    void SelectBuilding(Vector3 UIVector)
    {
        if (uiHandler.ShopPanelOpen)
            return;

        // Consumes the lock even though it skips selection, so only one press is swallowed.
        if(LockRaySelection)
        {
            LockRaySelection = false;
            return;
        }

        if (PumpkinAttackEvent.instance.IsActive())
            return;

        if (chickenMenu.RehomingChicken)
            return;

        // Hitting a building selects it in the info ring; hitting anything else falls through to
        // chicken selection, as does a UI hit or a miss.
        if (RaycastCareForUI(inputRay, 1000, AnyMask.value, out inputRayHit, UIVector))
        {
            #region original buildings
            //Do the "next level" checkers up top off rip
            if (inputRayHit.collider.GetComponent<BuildingInScene>())
            {
                // If the upgrade panel is already open it is refreshed, so it shows the newly
                // selected building.
                BuildingInScene tempB = inputRayHit.collider.GetComponent<BuildingInScene>();

                InfoRing.AssignBuildingAsSelected(tempB);
                InfoRing.ShowRing();

                if (uiHandler.infoRing.UpgradeInterface.isOpen)
                {
                    uiHandler.infoRing.UpgradeInterface.UpdateUpgradeInfo(InfoRing.SelectedBuilding);
                }

                TempID = tempB.thisBuilding.ID;

                // Selecting a building closes any chicken popup, so only one info view is open.
                if (ChickInfoPopup.ShowingInfoPopup)
                {
                    ChickInfoPopup.HidePopup();
                }
            }
            else
            {
                //Only clear this if we are actually driiiiifting away from this building... so if the building has a bit NOT beneath the dots
                if (InfoRing.CurrentTarget != null)
                {
                    // The ring is kept when the hit point is within 1 unit of its target, so a
                    // click on the ground just beside the building does not close it.
                    if (Vector3.Distance(inputRayHit.point, InfoRing.CurrentTarget.position) > 1f)
                    {
                        InfoRing.HideRing();

                        if (InfoRing.UpgradeInterface.isOpen)
                        {
                            InfoRing.UpgradeInterface.HidePanel();
                        }
                    }
                }

                SelectChicken(UIVector);
            }
        }
        else
        {
            SelectChicken(UIVector);
        }
        #endregion original buildings
    }


    /// <summary>
    /// Only a building that is still locked is unlocked, and then only its category panel is
    /// re-sorted.
    /// </summary>
    public void UnlockBuilding(int BuildingID)
    {
        if (BaseBuildings[BuildingID].Unlocked == false)
        {
            BaseBuildings[BuildingID].Unlocked = true;

            uiHandler.UpdateShopItemUnlockState(BaseBuildings[BuildingID]);
            uiHandler.SortShopPanel(BaseBuildings[BuildingID].Category);
        }
    }
    /// <summary>
    /// Unlocks without sorting, for loops that unlock several buildings and sort once at the end.
    /// </summary>
    public void UnlockBuildingNoSort(int BuildingID)
    {
        BaseBuildings[BuildingID].Unlocked = true;
        uiHandler.UpdateShopItemUnlockState(BaseBuildings[BuildingID]);
    }

    #endregion user interaction with the scene

    #region events

    /// <summary>
    /// The event UI is hidden either way; when eventJustFinished is set, the flag is cleared and no
    /// new event starts.
    /// </summary>
    public void BeginEvent()
    {
        eventUIParent.SetActive(false);

        if (eventJustFinished)
        {
            eventJustFinished = false;
            return;
        }

        GlobalEventManager.instance.StartEvent();
    }

    public void DisableFarmName(EventData data)
    {
        uiHandler.FarmNameInputField.interactable = false;
    }

    public void EnableFarmName(EventResults data)
    {
        uiHandler.FarmNameInputField.interactable = true;
    }

    #endregion events

    #region Chicken Stuff

    /// <summary>
    /// Raycasts against ChickensMask; a fox takes priority over a chicken, and a UI hit or a miss
    /// hides the chicken popup.
    /// </summary>
    void SelectChicken(Vector3 uiVector)
    {
        if (RaycastCareForUI(inputRay, 1000, ChickensMask.value, out inputRayHit, uiVector))
        {
            FoxScript fox = inputRayHit.collider.GetComponent<FoxScript>();

            //Fox check
            if (fox != null)
            {
                GlobalEventManager.instance.FoxSelected(fox);
                return;
            }

            // The chicken component is looked up on the collider's parents, so hits on child
            // colliders of a chicken still count.
            if (inputRayHit.collider.GetComponentInParent<ChickenAI>())
            {
                ChickenAI ai = inputRayHit.collider.GetComponentInParent<ChickenAI>();
                Chicken c = ai.ThisChicken;

                ChickInfoPopup.ShowPopup(inputRayHit.collider.transform, c.Name, c.Rarity);
                GlobalEventManager.instance.ChickenSelected(ai, inputRayHit.collider);
            }
            else
            {
                // Hitting something else on the chicken layers keeps the popup unless the point is
                // more than 0.6 times the orthographic size from its target: 6 units at size 10.
                if (ChickInfoPopup.CurrentTarget)
                {
                    //If my pos is too far away from the popup, hide
                    if (Vector3.Distance(inputRayHit.point, ChickInfoPopup.CurrentTarget.position) > MainVirtualCamera.m_Lens.OrthographicSize*0.6f)
                    {
                        ChickInfoPopup.HidePopup();
                    }
                }
            }
        }
        else
        {
            ChickInfoPopup.HidePopup();
        }
    }

    #endregion chicken stuff

    #region finder functions

    #region Find a Coop

    /// <summary>
    /// Returns the first occupied slot in array order that gives space and still has free space, or
    /// null after logging.
    /// </summary>
    public Building GrabEmptyCoop()
    {
        for (int i = 0; i < Buildings.Length; i++)
        {
            if (Buildings[i].ID == -1)
                continue;

            if (Buildings[i].DoesGive(Building.GiveType.Space))
            {
                if (Buildings[i].FreeAmountOf(Building.GiveType.Space) > 0)
                {
                    return Buildings[i];
                }
            }
        }

        Debug.Log("Couldnt find empty coop");
        return null;
    }

    #endregion Find a Coop

    #region multiple fiding

    /// <summary>
    /// Scans spawned buildings rather than slots, so it finds nothing before LoadFromUserData has
    /// filled inScene.
    /// </summary>
    public List<BuildingInScene> GrabAllBuildingsOfType(Building.GiveType GiveType)
    {
        List<BuildingInScene> temp = new List<BuildingInScene>();

        for (int i = 0; i < inScene.Count; i++)
        {
            if (inScene[i].thisBuilding.DoesGive(GiveType))
            {
                temp.Add(inScene[i]);
            }
        }

        return temp;
    }

    /// <summary>
    /// Like GrabAllBuildingsOfType but skips buildings whose supply of that type is already full.
    /// </summary>
    public List<BuildingInScene> GrabAllBuildingsOfTypeNotFull(Building.GiveType GiveType)
    {
        List<BuildingInScene> temp = new List<BuildingInScene>();

        for (int i = 0; i < inScene.Count; i++)
        {
            if (inScene[i].thisBuilding.DoesGive(GiveType) && !inScene[i].thisBuilding.CompletelyFilled(GiveType))
            {
                temp.Add(inScene[i]);
            }
        }

        return temp;
    }

    #endregion multiple finding
    #endregion finder functions

    #region cash functions

    /// <summary>
    /// The animation restarts from the balance before this change, not from the figure on screen,
    /// so a second change during an animation makes the display jump back before counting again.
    /// </summary>
    public void AddCash(int amount)
    {
        FromLerpedCash = CurrentCash;
        CurrentCash += amount;

        SetLerpedCashToCash();
    }

    /// <summary>
    /// Subtracts without comparing against the balance; callers such as RefillBuilding check
    /// affordability first.
    /// </summary>
    public void RemoveCash(int amount)
    {
        FromLerpedCash = CurrentCash;
        CurrentCash -= amount;

        SetLerpedCashToCash();
    }

    #endregion cash functions

    #region Game Load Stuff

    //Called on game Load, which is called by Save and Load handler from save data
    public void LoadFromUserData(UserData data)
    {
        // Order matters: catalogue counts and saved slots load first, then cash and farm level,
        // chickens, tutorial, missions and weather, then totals are recalculated before offline
        // time is applied, and building prefabs are spawned only after that.
        uiHandler.FarmNameInputField.text = data.iUser.farmName;
        uiHandler.FarmNameInputField.textComponent.text = data.iUser.farmName;

        // Save arrays are indexed in step with BaseBuildings and Buildings, so they must have at
        // least as many entries.
        for (int i = 0; i < BaseBuildings.Length; i++)
        {
            BaseBuildings[i].Amount = data.iUser.baseBuildingsData[i].Amount;
            BaseBuildings[i].CalcBaseCurrCost();
        }


        // Only occupied saved slots are restored, each bound to its catalogue entry through
        // BaseBuildingID; empty slots keep their current values.
        for (int i = 0; i < Buildings.Length; i++)
        {
            if (data.iUser.buildingsData[i].ID != -1)
            {
                Buildings[i].FromSave(data.iUser.buildingsData[i], BaseBuildings[data.iUser.buildingsData[i].BaseBuildingID]);
            }
        }

        CurrentCash = data.iUser.currentCashData;
        TotalEggsSold = data.iUser.totalEggsSold;
        TotalMaxUpgrades = data.iUser.totalMaxUpgrades;
        TotalDays = data.iUser.totalDays;

        //Set lerped cash data
        SetLerpedCashToCash();

        //These 2 lines basically refresh the costs on the bounds, sets up the UI to show the next upgrades cost. Call once on starts
        farmBoundsHandler.CurrentFarmLevel = data.iUser.farmBoundsLevel;
        // The farm level must be set before FarmBoundsUpdate and the offline cap below, which both
        // read it.
        farmBoundsHandler.UpdateFarmBounds(true);
        farmBoundsHandler.UpdateCurrentFarmLevelCost();

        //Load in chickens
        chickenHandler.LoadFromData(data);
        tutorialHandler.LoadFromUserData(data.iUser.tutorialSections);

        missionsHandler.LoadData(data);

        weatherHandler.LoadWeather(data.iUser.currentWeather, data.iUser.currentForecast);

        //Recalc space, food and water
        CalcSpace();
        // Chickens must be loaded before these, because used food and water come from assigned
        // chickens.
        CalcFood();
        CalcWater();

        //Recalc alerts
        alertManager.LoadAlerts(data);

        CalcHappiness();
        CalcEggWorth();
        CalcCurrentIncome();

        //After everything is loaded in, handle time away
        if (saveLoadHandler.dateDifference.TotalSeconds > 0)
        {
            //Calculate offline time earnings / egg gathering, we have a cap of 3 hours (by upgrade = 4 hours)
            TimeSpan actualElapsedTime;
            // Offline time is capped at 3 hours plus the farm level: level 1 allows 4 hours, so 10
            // hours away counts as 4.
            int purchHours = 3 + farmBoundsHandler.CurrentFarmLevel;

            if (saveLoadHandler.dateDifference.TotalHours >= purchHours)
            {
                actualElapsedTime = new TimeSpan(purchHours, 0, 0);
            }
            else
            {
                actualElapsedTime = saveLoadHandler.dateDifference;
            }

            // Collected before the loop; each coop's offline eggs are chickens in it times eggs
            // one chicken would lay in the capped time.
            List<Building> EggStorageBuildings = GrabAllEggStorage();

            //How many eggs did we lay via time away
            int EggsLayed;

            //Grab chicken egg lay speed
            float layTimeInSeconds = chickenHandler.BaseEggLaySpeed;

            //How many eggs would we have laid if we were on all the time
            int maxEggsLayedInDiff = Mathf.RoundToInt((float)actualElapsedTime.TotalSeconds / layTimeInSeconds);
            GiveClass TempgiveClass;

            int TotalEggsLayed = 0;

            // With 4 capped hours (14,400 s) and a lay time of 30 s, each chicken lays 480, so a
            // coop with 3 chickens lays 1,440 before storage limits.
            for (int i = 0; i < EggStorageBuildings.Count; i++)
            {
                // eggs * chickens in that coop
                EggsLayed = EggStorageBuildings[i].UsedAmountOf(Building.GiveType.Space) * maxEggsLayedInDiff;

                TempgiveClass = EggStorageBuildings[i].GrabGiveClass(Building.GiveType.EggStorage);

                //if we are ALREADY maxed, uh, cancel out
                if (TempgiveClass.UsedAmount >= EggStorageBuildings[i].GiveAmountOf(Building.GiveType.EggStorage))
                {
                    // A coop already at or over capacity is set to exactly full and adds nothing
                    // to the total.
                    TempgiveClass.UsedAmount = EggStorageBuildings[i].GiveAmountOf(Building.GiveType.EggStorage);
                    EggsLayed = 0;
                }
                else if ((TempgiveClass.UsedAmount + EggsLayed) > EggStorageBuildings[i].GiveAmountOf(Building.GiveType.EggStorage))
                {
                    //if we SHOULD go beyond the usedamount this counts egg storage usedAmount
                    EggsLayed = EggStorageBuildings[i].GiveAmountOf(Building.GiveType.EggStorage) - TempgiveClass.UsedAmount;
                    // Only the room left counts: capacity 100 with 90 stored and 30 laid adds 10
                    // and fills the coop.
                    TempgiveClass.UsedAmount = EggStorageBuildings[i].GiveAmountOf(Building.GiveType.EggStorage);
                }
                else
                {
                    //else whatever
                    TempgiveClass.UsedAmount = TempgiveClass.UsedAmount + EggsLayed;
                }
                // The total reported in the alert counts only eggs that fit in storage.
                TotalEggsLayed += EggsLayed;

            }

            //Write into an alert about this
            alertManager.ActivateWarningAlertFromLoad("Offline Earnings!", "You were offline for " + uiHandler.FromTimeSpan(saveLoadHandler.dateDifference) + ", offline generation is capped at " + purchHours + " hours. Your chickens layed " + FormatNumberNoCash(TotalEggsLayed) + " eggs in that time.");

            //Now calc drain buildings
            List<Building> DrainingBuildings = GrabAllDrainingBuildings();

            // Each draining building loses one unit per DrainTime seconds of the capped offline
            // time.
            for (int i = 0; i < DrainingBuildings.Count; i++)
            {
                GiveClass tempClass = DrainingBuildings[i].DrainingClass();

                // For example 14,400 s with DrainTime 60 drains 240 units.
                int drainCost = Mathf.RoundToInt((float)actualElapsedTime.TotalSeconds / tempClass.DrainTime);

                // Without a drone building nothing drains below 1; with one, nothing drains below
                // a third of capacity, using integer division so 10 gives 3.
                if (!FarmHasDrone())
                {
                    if ((tempClass.UsedAmount - drainCost) < 1)
                    {
                        tempClass.UsedAmount = 1;
                    }
                    else
                    {
                        tempClass.UsedAmount -= drainCost;
                    }
                }
                else
                {
                    if (tempClass.UsedAmount - drainCost < (tempClass.GiveAmount / 3))
                    {
                        tempClass.UsedAmount = (tempClass.GiveAmount / 3);
                    }
                    else
                    {
                        tempClass.UsedAmount -= drainCost;
                    }
                }
            }
        }

        //After time difference, init the buildings via prefab so that they are in the game scene and ready to build
        for (int i = 0; i < Buildings.Length; i++)
        {
            // Spawned after offline changes, so each scene object starts from the updated slot
            // data.
            if (Buildings[i].ID != -1)
            {
                TempBuilding = Instantiate(BuildingPrefabs[Buildings[i].PrefabPointID].DefaultPrefab, Buildings[i].buildingPosition.Value(), Quaternion.Euler(Buildings[i].buildingRotation.Value()), null);

                //Get reference to the inScene material
                BuildingInScene tempBIS = TempBuilding.GetComponent<BuildingInScene>();
                tempBIS.thisBuilding = Buildings[i];
                // Levels start at 1 while level models start at index 0.
                tempBIS.AssignModelToLevel(Buildings[i].CurrLevel - 1);

                inScene.Add(tempBIS);

                // An incubator with IncEggID other than -1 shows the egg it holds, using that
                // egg's rarity.
                if (tempBIS.isIncubator)
                {
                    if (Buildings[i].IncEggID != -1)
                    {
                        tempBIS.ShowEgg(chickenHandler.IncubatingEggs[Buildings[i].IncEggID].EggRarity);
                    }
                }
            }
        }

        // Shop costs and unlock states are refreshed after catalogue amounts and the farm level
        // are loaded.
        uiHandler.UpdateShopPanelButtonCosts();
        uiHandler.UpdateAllShopItemUnlockStates();

        uiHandler.SortAllShopPanels();

        // Unlocks buildings allowed by the loaded farm level and re-sorts the shop again.
        FarmBoundsUpdate();

        Grid.instance.UpdateGrid();

        //Set Finshed loading to true
        finishedLoading = true;

        // Interaction points and the collision checker start only after buildings exist in the
        // scene.
        InteractionPointManager.instance.BeginCheckingPoints();
        constructionHandler.interactionColChecker.gameObject.SetActive(true);
    }

    #endregion GameLoad stuff

    /// <summary>
    /// Updates the gate interaction point, unlocks every catalogue building whose nonzero
    /// RequiredFarmLevel is at or below the current farm level, then sorts all shop panels once.
    /// </summary>
    public void FarmBoundsUpdate()
    {
        //Make sure the next pos it returns is actually calculated
        ((IInteractionHelper)GateHelper).UpdateNextPoint(constructionHandler.interactionColChecker);

        //Check for buildings that should be unlocked due to the bounds upgrade
        for (int i = 0; i < BaseBuildings.Length; i++)
        {
            // A required level of 0 is never unlocked here; this loop only unlocks and never locks
            // anything again.
            if (BaseBuildings[i].RequiredFarmLevel == 0)
                continue;

            if (farmBoundsHandler.CurrentFarmLevel >= BaseBuildings[i].RequiredFarmLevel)
            {
                UnlockBuildingNoSort(i);
            }
        }
        //Sort the panels as we have changed their unlocked status
        uiHandler.SortAllShopPanels();
        //Force the interaction Point position to be updated
        GateHelperPoint.OnUpdatePosition();
    }

    #region button stuff

    #region debug

    public void DebugAddCash()
    {
        AddCash(100000);
    }

    /// <summary>
    /// Switches only between exactly 250 and 0; any other distance, such as the 200 set by
    /// ToggleShadows, is left unchanged.
    /// </summary>
    public void DebugToggleShadows()
    {
        if (QualitySettings.shadowDistance == 250)
        {
            QualitySettings.shadowDistance = 0;
        }
        else if (QualitySettings.shadowDistance == 0)
        {
            QualitySettings.shadowDistance = 250;
        }
    }

    #endregion debug

    /// <summary>
    /// Points the cash animation at the current balance and restarts its one-second timer.
    /// </summary>
    public void SetLerpedCashToCash()
    {
        ToLerpedCash = CurrentCash;
        LerpCashTimer = 0f;
    }

    #endregion button stuff

    #region a lot of finding stuff.. word

    /// <summary>
    /// fromID is a catalogue index, matching the ID set by AssignBuildingValues.
    /// </summary>
    public Building GrabBaseBuilding(int fromID)
    {
        return BaseBuildings[fromID];
    }

    /// <summary>
    /// Returns the first catalogue entry whose name contains the text, in array order and
    /// case-sensitive, so a short name can match a longer one first.
    /// </summary>
    public Building GrabBaseBuilding(string fromName)
    {
        for (int i = 0; i < BaseBuildings.Length; i++)
        {
            if (BaseBuildings[i].Name.Contains(fromName))
            {
                return BaseBuildings[i];
            }
        }

        return null;
    }

    /// <summary>
    /// First catalogue entry that gives the type, in array order.
    /// </summary>
    public Building GrabBaseBuilding(Building.GiveType fromGiveType)
    {
        for (int i = 0; i < BaseBuildings.Length; i++)
        {
            if (BaseBuildings[i].DoesGive(fromGiveType))
            {
                return BaseBuildings[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Occupied slots that store eggs; LoadFromUserData uses these for offline laying.
    /// </summary>
    public List<Building> GrabAllEggStorage()
    {
        List<Building> temp = new List<Building>();

        for (int i = 0; i < Buildings.Length; i++)
        {
            if (Buildings[i].ID == -1)
                continue;

            if (Buildings[i].DoesGive(Building.GiveType.EggStorage))
            {
                temp.Add(Buildings[i]);
            }
        }

        return temp;
    }

    /// <summary>
    /// Occupied slots whose resources drain over time.
    /// </summary>
    public List<Building> GrabAllDrainingBuildings()
    {
        List<Building> temp = new List<Building>();

        for (int i = 0; i < Buildings.Length; i++)
        {
            if (Buildings[i].ID == -1)
                continue;

            if (Buildings[i].DoesDrain())
            {
                temp.Add(Buildings[i]);
            }
        }
        return temp;
    }

    public List<BuildingInScene> GrabAllDrainingBuildingsInScene()
    {
        List<BuildingInScene> temp = new List<BuildingInScene>();

        for (int i = 0; i < inScene.Count; i++)
        {
            // Looks the slot up by ID, which relies on each building's ID matching its index in
            // Buildings.
            if (Buildings[inScene[i].thisBuilding.ID].DoesDrain())
            {
                temp.Add(inScene[i]);
            }
        }

        return temp;
    }

    /// <summary>
    /// True as soon as any occupied slot gives drones; it changes the offline drain floor.
    /// </summary>
    public bool FarmHasDrone()
    {
        for (int i = 0; i < Buildings.Length; i++)
        {
            if (Buildings[i].ID == -1)
                continue;

            if (Buildings[i].DoesGive(Building.GiveType.Drones))
            {
                return true;
            }
        }

        return false;
    }

    #endregion a lot of finding stuff.. word

    #region upgrading & refill & grabbing a building
    /// <summary>
    /// Nothing happens at max level; otherwise the cost is taken, the level raised, the next cost
    /// recalculated and all totals rebuilt.
    /// </summary>
    public void UpgradeBuilding(Building toUpgrade)
    {
        if (toUpgrade.CurrLevel < toUpgrade.MaxLevel)
        {
            // The cost is read before LevelUp, so the price paid is the current level's cost.
            RemoveCash(toUpgrade.LevelCurrCost);
            toUpgrade.LevelUp();
            toUpgrade.CalcLevelCost();

            // Updates the info ring's selected scene object, so this expects toUpgrade to be the
            // building selected in the ring.
            InfoRing.SelectedBuildingInScene.AssignModelToLevel(toUpgrade.CurrLevel - 1);
            CalcAllResources();

            // TotalMaxUpgrades grows once, on the upgrade that reaches max level.
            if (toUpgrade.AtMaxLevel)
            {
                TotalMaxUpgrades += 1;
            }
        }
    }

    /// <summary>
    /// Takes the multiplier cost and raises the multiplier with no cap check here; an incubator
    /// also recalculates its egg's hatch time.
    /// </summary>
    public void UpgradeBuildingMulti(Building toUpgrade)
    {
        RemoveCash(toUpgrade.Multiplier.MultiCurrCost);
        toUpgrade.IncreaseMulti();

        //Update if this is an incubator
        if (toUpgrade.IncEggID != -1)
        {
            // The hatch time uses the count of living chickens of the egg's rarity and the new
            // multiplier.
            switch (chickenHandler.IncubatingEggs[toUpgrade.IncEggID].EggRarity)
            {
                case Chicken.ChickenRarity.Normal:
                    chickenHandler.IncubatingEggs[toUpgrade.IncEggID].UpdateCalculatedHatchTime(chickenHandler.ChickenAmountNormal, toUpgrade.Multiplier.Multi);
                    break;

                case Chicken.ChickenRarity.Rare:
                    chickenHandler.IncubatingEggs[toUpgrade.IncEggID].UpdateCalculatedHatchTime(chickenHandler.ChickenAmountRare, toUpgrade.Multiplier.Multi);
                    break;

                case Chicken.ChickenRarity.Golden:
                    chickenHandler.IncubatingEggs[toUpgrade.IncEggID].UpdateCalculatedHatchTime(chickenHandler.ChickenAmountGolden, toUpgrade.Multiplier.Multi);
                    break;

                default:
                    break;
            }
        }
    }

    public bool RefillBuilding(Building toRefill)
    {
        // Only the building's draining resource is refilled.
        GiveClass tempClass = toRefill.DrainingClass();

        //Calc how much to refill the waterspout (Amount of space left to refill) * cost of special refill
        int refillSpaceLeft = (tempClass.GiveAmount - tempClass.UsedAmount) * tempClass.RefillCost;

        // The cost is missing units times RefillCost: capacity 50, used 20 and cost 3 give 90; a
        // balance of exactly 90 still succeeds and leaves 0.
        if (CurrentCash - refillSpaceLeft >= 0)
        {
            //Refill the used amount to be at 100%
            toRefill.RefillUsedAmount(tempClass.Type);

            //Remove the cash
            RemoveCash(refillSpaceLeft);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Picks uniformly at random among spawned buildings that give the type, or returns null when
    /// none do.
    /// </summary>
    public BuildingInScene GetBuildingOfType(Building.GiveType type)
    {
        List<BuildingInScene> temp = new List<BuildingInScene>();

        for (int i = 0; i < inScene.Count; i++)
        {
            if (inScene[i].thisBuilding.DoesGive(type))
            {
                temp.Add(inScene[i]);
            }
        }

        //Get random from list
        int targetBuilding = UnityEngine.Random.Range(0, temp.Count);

        // Random.Range with integers excludes the upper bound, so the index is valid whenever the
        // list is not empty.
        if (temp.Count > 0)
        {
            return temp[targetBuilding];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Matches the building's AI helper tag; for Perch any building marked perchable also counts,
    /// whatever its tag.
    /// </summary>
    public BuildingInScene GetBuildingOfType(AIInteractionEnum typeTag)
    {
        List<BuildingInScene> temp = new List<BuildingInScene>();

        for (int i = 0; i < inScene.Count; i++)
        {
            //Perch is a special case as we want the statue fountan and any other "perch" able feature to be viewable
            //This is as the AI will run to these talk about them, lounge, etc etc
            if (inScene[i].thisBuilding.aiHelperTyper == typeTag || (inScene[i].perchable && typeTag == AIInteractionEnum.Perch))
            {
                temp.Add(inScene[i]);
            }
        }

        //Get random from list
        int targetBuilding = UnityEngine.Random.Range(0, temp.Count);

        if (temp.Count > 0)
        {
            return temp[targetBuilding];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Matches by reference to the same Building object, not by ID.
    /// </summary>
    public BuildingInScene GetBuildingInScene(Building building)
    {
        for (int i = 0; i < inScene.Count; i++)
        {
            if(inScene[i].thisBuilding == building)
            {
                return inScene[i];
            }
        }

        return null;
    }
    
    /// <summary>
    /// Finds the spawned space-giving building whose slot ID equals index, or null.
    /// </summary>
    public BuildingInScene GetCoop(int index)
    {
        for (int i = 0; i < inScene.Count; i++)
        {
            if (!inScene[i].thisBuilding.DoesGive(Building.GiveType.Space))
                continue;

            if (inScene[i].thisBuilding.ID == index)
                return inScene[i];
        }

        return null;
    }
    #endregion upgrading & refill & grabbing a building

    #region Category Stuff / Filler

    /// <summary>
    /// Returns catalogue entries of one category ordered by required farm level.
    /// </summary>
    public Building[] GetAllBaseBuildingsOfCategory(Building.BCategory category)
    {
        List<Building> temp = new List<Building>();

        for (int i = 0; i < BaseBuildings.Length; i++)
        {
            if (BaseBuildings[i].Category == category)
            {
                temp.Add(BaseBuildings[i]);
            }
        }

        //Order temp by required farm level, lowest to highest ODER
        //Coolio hip hip array work
        temp.Sort((Building x, Building y) => {
            // List.Sort is not stable, so entries with the same required level can come back in
            // any order.
            return x.RequiredFarmLevel.CompareTo(y.RequiredFarmLevel);
        });

        Building[] asArray = new Building[temp.Count];

        for (int i = 0; i < temp.Count; i++)
        {
            asArray[i] = temp[i];
        }

        return asArray;
    }

    /// <summary>
    /// Despite the category filter, only occupied slots that drain are returned.
    /// </summary>
    public Building[] GetAllInSceneBuildingsOfCategory(Building.BCategory category)
    {
        List<Building> temp = new List<Building>();

        for (int i = 0; i < Buildings.Length; i++)
        {
            if (Buildings[i].ID == -1) continue;

            if (Buildings[i].Category == category)
            {
                if (Buildings[i].DoesDrain())
                    temp.Add(Buildings[i]);
            }
        }

        Building[] asArray = new Building[temp.Count];

        for (int i = 0; i < temp.Count; i++)
        {
            asArray[i] = temp[i];
        }

        return asArray;
    }

    #endregion Category Stuff

    #region options

    /// <summary>
    /// Plays the click sound, stores the toggle state and sets shadow distance to 200 or 0.
    /// </summary>
    public void ToggleShadows()
    {
        AudioManager.instance.PlayUISound((int)AudioManager.UIEffects.ButtonClick);

        if(PlayerPrefs.HasKey("ShadowsOn") == false)
        {
            PlayerPrefs.SetInt("ShadowsOn", 1);
        }

        // The stored value follows the toggle, so anything written just above is overwritten at
        // once.
        if (ShadowToggle.isOn) // on
        {
            PlayerPrefs.SetInt("ShadowsOn", 1);
            QualitySettings.shadowDistance = 200;
        }
        else // off
        {
            PlayerPrefs.SetInt("ShadowsOn", 0);
            QualitySettings.shadowDistance = 0;
        }
    }

    /// <summary>
    /// Stores 1 or 0 under the same key Start reads, so the choice persists between sessions.
    /// </summary>
    public void ToggleHatchSkip()
    {
        if (HatchSkipToggle.isOn) // on
        {
            PlayerPrefs.SetInt("HatchSkip", 1);
            SkipHatchAnims = true;
        }
        else // off
        {
            PlayerPrefs.SetInt("HatchSkip", 0);
            SkipHatchAnims = false;
        }
    }
    /// <summary>
    /// Same pattern as the hatch setting, under the key DeleteSkip.
    /// </summary>
    public void ToggleDeletionSkip()
    {
        if (DeletionSkipToggle.isOn) // on
        {
            PlayerPrefs.SetInt("DeleteSkip", 1);
            SkipDeleteMessages = true;
        }
        else // off
        {
            PlayerPrefs.SetInt("DeleteSkip", 0);
            SkipDeleteMessages = false;
        }
    }

    /// <summary>
    /// Saves before quitting so the current farm is written first.
    /// </summary>
    public void ExitGame()
    {
        AudioManager.instance.PlayUISound((int)AudioManager.UIEffects.ButtonClick);

        saveLoadHandler.Save();
        Application.Quit();
    }

    #endregion OPTIONS Binger

    float BuildingEfficiency(Building building, GiveClass gives)
    {
        float baseAmount;
        
        if(gives.GiveAmount == 0 && gives.FloatGiveAmount > 0)
        {
            baseAmount = gives.FloatGiveAmount;

            if (building.GiveMaxLevelBonus && building.MaxLevelBonus.Type == gives.Type)
            {
                baseAmount += building.MaxLevelBonus.FloatGiveAmount;
            }
        }
        else
        {
            baseAmount = gives.GiveAmount;

            if (building.GiveMaxLevelBonus && building.MaxLevelBonus.Type == gives.Type)
            {
                baseAmount += building.MaxLevelBonus.GiveAmount;
            }
        }

        float added = gives.LevelAmount;

        //When GiveClass.MaxLevel is 0, use building.Max Level (not all farm buildings, only the ones that drain would use this)
        //This is a gamedesign thing, dont have to input multiple MaxLevel's each time, just set the gives maxlevel or use the building maxlevel
        float maxLevelAmount;
        if (gives.MaxLevel == 0)
        {
            maxLevelAmount = baseAmount + (added * (building.MaxLevel - 1));
        }
        else
        {
            maxLevelAmount = baseAmount + (added * (gives.MaxLevel - 1));
        }

        float buildingBaseCost = building.BaseCost;
        float buildingLevelBaseCost = building.LevelBaseCost;

        float buildingLevelCost = buildingLevelBaseCost * (building.LevelCostIncreaser * (building.MaxLevel - 1));
        float MaxBuildingCost = buildingBaseCost + buildingLevelCost;

        return MaxBuildingCost / maxLevelAmount;
    }

    #region debug Draws
    private void OnDrawGizmos()
    {
        if (zoomRayPos != Vector3.zero)
        {
            Gizmos.color = Color.black;
            Gizmos.DrawCube(zoomRayPos, Vector3.one);
        }
    }

    #endregion debug Draws

    #region inspector buttons
    /// <summary>
    /// Marks every slot empty, since -1 is the empty marker all loops skip.
    /// </summary>
    [Button()]
    void SetIDSToNeg1()
    {
        for (int i = 0; i < Buildings.Length; i++)
        {
            Buildings[i].ID = -1;
        }
    }

    /// <summary>
    /// Writes 0 under the FirstPlay key.
    /// </summary>
    [Button()]
    void ResetFirstPlay()
    {
        PlayerPrefs.SetInt("FirstPlay", 0);
    }

    /// <summary>
    /// Caches each prefab's BuildingInScene, then gives each catalogue entry its index as ID and
    /// the first prefab whose building name contains the entry's name as PrefabPointID.
    /// </summary>
    [Button()]
    void AssignBuildingValues()
    {
        for (int i = 0; i < BuildingPrefabs.Length; i++)
        {
            if(BuildingPrefabs[i].DefaultBuildingInScene == null)
            {
                BuildingPrefabs[i].DefaultBuildingInScene = BuildingPrefabs[i].DefaultPrefab.GetComponent<BuildingInScene>();
            }
        }

        //Go through each base building, find the best index match for each prefab
        for (int j = 0; j < BaseBuildings.Length; j++)
        {
            // IDs equal array positions, which saves and GrabBaseBuilding(int) rely on.
            BaseBuildings[j].ID = j;

            for (int i = 0; i < BuildingPrefabs.Length; i++)
            {
                // First match wins, so a name contained in several prefab names takes the earliest
                // prefab; an entry with no match keeps its old PrefabPointID.
                if (BuildingPrefabs[i].DefaultBuildingInScene.thisBuilding.Name.Contains(BaseBuildings[j].Name))
                {
                    Debug.Log(BaseBuildings[j].Name + " is being assigned " + i + " as it's prefabID, this is the " + BuildingPrefabs[i].DefaultPrefab.name + " prefab!");
                    BaseBuildings[j].PrefabPointID = i;
                    break;
                }
            }
        }
    }

    #endregion inspector buttons

    #region data manage

    /// <summary>
    /// One entry per placeable model; LoadFromUserData spawns DefaultPrefab through a slot's
    /// PrefabPointID.
    /// </summary>
    [Serializable]
    public struct BuildingPrefab
    {
        [Tooltip("The default prefab used when initially creating the Building.")]
        public GameObject DefaultPrefab;
        [Tooltip("The BuildingInScene script reference, used to grab and assign level models")]
        public BuildingInScene DefaultBuildingInScene;
        public Sprite BuildingSprite;
    }

    #endregion
}
