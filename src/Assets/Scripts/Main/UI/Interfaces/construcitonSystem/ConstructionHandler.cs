using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.UI;

/// <summary>
/// Places new buildings from the shop and moves, rotates, clones or deletes existing ones.
/// IsConstructing gates all per-frame movement, and FromShop tells a new placement apart from an
/// edit.
/// </summary>
public class ConstructionHandler : MonoBehaviour
{
    // public
    public static ConstructionHandler instance;
    public Camera mainCamera;
    public GameController gameController;
    public UIHandler uiHandler;
    public FarmBoundsHandler boundsHandler;
    public InfoRingHandler infoRingHandler;
    public ChickenHandler chickenHandler;
    public RectTransform ConstructionUI, CurrentUI;
    public BuildingContructionCollisionChecker collisionChecker;
    public InteractionPointColChecker interactionColChecker;
    public AudioSource CollisionCheckerAudio;
    public GameObject ConstructionModeTitle;
    public ParticleSystem DustSystem;
    public bool InConstructionMode, IsConstructing, FromShop, GrabbedObject, GrabbedObjectFromButton, CanPlace, IsColliding, IsCollidingInteraction;
    public bool IsOnFarm, Rotating;
    public GameObject CurrentBuildingObj;
    public IInteractionHelper currentBuildingHelper;
    public Building CurrentBuilding;
    public BuildingInScene CurrentBuildingInScene;
    public int CurrentBuildingID;
    public Material BuildingNormalMaterial, BuildingGoodMaterial, BuildingErrorMaterial; 
    public Image TempCollisionImage, TempCollisionImageEdit;
    public LayerMask BuildingLayer, GroundLayer;
    public Vector3 BuildingToPos;
    Vector3 InitialBuildingPosition, InitialBuildingRotation;
    [ReadOnly] public Vector3 BuildingMoveButtonOffset;
    public Vector3 BuildingToRot;
    [ReadOnly] public Vector3 InitialBuildingRot;
    Ray inputRay, inputRayFromButton;
    RaycastHit inputRayHit, inputRayFromButtonHit;
    public RectTransform CanvasRect;
    Vector2 ConstructionUIOffset, ConstructionUIViewportPosition;
    Vector2 ConstructionUIProportionalPosition = new Vector2();
    Vector2 InfoPos = new Vector2();
    Vector3 ConstructionUIScale = new Vector3();
    Vector3 localPos, inputPos, relPos;
    float addAngle, finalAngle;
    bool displayedWarning;

    /// <summary>
    /// Raised after a shop placement is committed, with the base building type ID.
    /// </summary>
    public delegate void OnConstructDelegate(int BuildingID);
    public event OnConstructDelegate OnConstruct;

    /// <summary>
    /// Raised at the end of DeleteBuilding with the removed scene building.
    /// </summary>
    public delegate void OnBuildingDeletion(BuildingInScene building);
    public event OnBuildingDeletion BuildingDeleted;

	// Use this for initialization
	void Start ()
    {
        // Assigned in Start, so scripts reading instance before this Start runs see null.
        instance = this; // instance this script as static
        DustSystem.transform.parent = null; // remove dust system as child
        // localPosition is measured from the canvas centre, while viewport coordinates run 0 to 1
        // from the bottom-left. Example: a 1920x1080 canvas gives an offset of (960, 540), so
        // viewport (0.5, 0.5) maps to (0, 0).
        ConstructionUIOffset = new Vector2(CanvasRect.sizeDelta.x / 2, CanvasRect.sizeDelta.y / 2); // calc UI ofset from not being centered
	}
	
	// Update is called once per frame
	void Update ()
    {
        // if constructing
        if(IsConstructing)
        {
            if(FromShop)
            {
                // move UI to building
                ConstructionUIViewportPosition = mainCamera.WorldToViewportPoint(CurrentBuildingObj.transform.position);
                ConstructionUIProportionalPosition.x = ConstructionUIViewportPosition.x * CanvasRect.sizeDelta.x;
                ConstructionUIProportionalPosition.y = ConstructionUIViewportPosition.y * CanvasRect.sizeDelta.y;
                InfoPos.x = ConstructionUIProportionalPosition.x - ConstructionUIOffset.x;
                InfoPos.y = ConstructionUIProportionalPosition.y - ConstructionUIOffset.y;
                ConstructionUI.localPosition = InfoPos;
                // Scale is 6 / orthographicSize clamped to 0.75–1.5. Example: size 6 gives 1, size
                // 12 gives 0.5 clamped to 0.75, size 3 gives 2 clamped to 1.5.
                float distMag2 = Mathf.Clamp(1 / (mainCamera.orthographicSize / 6), 0.75f, 1.5f);
                ConstructionUIScale.x = distMag2;
                ConstructionUIScale.y = distMag2;
                ConstructionUIScale.z = distMag2;
                ConstructionUI.localScale = ConstructionUIScale;
            }


            // can we place with colldiers
            if (collisionChecker.canPlace == true && IsOnFarm == true && interactionColChecker.canPlace == true)
            {
                // All three checks must pass: building collisions, interaction-point collisions
                // and being inside the farm bounds.
                CanPlace = true;
            }
            else
            {
                CanPlace = false;
            }

            // if collison check box is true
            if(CanPlace)
            {
                CurrentBuildingInScene.currentRenderer.material = BuildingGoodMaterial; // set to good mats
                TempCollisionImage.enabled = false; // turn off collision UI temporarily
                TempCollisionImageEdit.enabled = false;
            }
            else
            {
                CurrentBuildingInScene.currentRenderer.material = BuildingErrorMaterial; // set to error mats
                TempCollisionImageEdit.enabled = true; // turn on collision UI temporarily
                TempCollisionImage.enabled = true;
            }

            // Only a single touch moves or rotates. With two or more touches this frame does
            // nothing but write the stored transform.
            if(gameController.useTouchControls)
            {
                // if touching screen
                if (Input.touchCount == 1)
                {
                    Touch TouchToMove = Input.GetTouch(0); // set touch 

                    inputRay = mainCamera.ScreenPointToRay(TouchToMove.position); // fire ray

                    // fire ray to see if we're grabbing at building
                    gameController.RaycastCareForUI(inputRay, 1000, BuildingLayer.value, out inputRayHit, TouchToMove.position);

                    // if first touch
                    if (TouchToMove.phase == TouchPhase.Began)
                    {
                        // Grabbing is decided only on the frame the touch begins. Later frames
                        // keep that result until the touch ends.
                        if (inputRayHit.collider == null)
                            GrabbedObject = false;
                        else
                        {
                            if (inputRayHit.collider.gameObject == CurrentBuildingObj)
                                GrabbedObject = true;
                            else
                                GrabbedObject = false;
                        }
                    }

                    // if touch has ended
                    if(TouchToMove.phase == TouchPhase.Ended)
                    {
                        // Cleared before the move check below, so the frame the finger lifts does
                        // not move the building.
                        GrabbedObject = false; // error incase
                    }

                    // if we hit the building
                    if (GrabbedObject)
                    {
                        // if ray hits on ground
                        if (gameController.RaycastCareForUI(inputRay, 1000, GroundLayer.value, out inputRayHit, TouchToMove.position))
                        {
                            MoveBuilding(inputRayHit.point); // move building
                        }
                    }
                    else
                    {
                        // if we're moving it through a button, cast the ray 
                        if (GrabbedObjectFromButton)
                        {
                            // if ray hits on ground
                            if (Physics.Raycast(inputRay, out inputRayFromButtonHit, 1000, GroundLayer.value))
                            {
                                MoveBuilding(inputRayFromButtonHit.point + BuildingMoveButtonOffset); // move building
                            }
                        }
                    }

                    // if we're rotating the building
                    if (Rotating)
                    {
                        RotateBuilding(TouchToMove.position); // rotate building
                    }
                }
            }
            else
            {

                #region Raycasting + Moving

                // if clicked
                if (Input.GetMouseButtonDown(0))
                {
                    inputRay = mainCamera.ScreenPointToRay(Input.mousePosition); // fire ray

                    // fire ray to see if we're grabbing at building
                    gameController.RaycastCareForUI(inputRay, 1000, BuildingLayer.value, out inputRayHit, Input.mousePosition);

                    // Grabbing is decided only on the press frame and held until release.
                    if (inputRayHit.collider == null)
                        GrabbedObject = false;
                    else
                    {
                        if (inputRayHit.collider.gameObject == CurrentBuildingObj)
                            GrabbedObject = true;
                        else
                            GrabbedObject = false;
                    }
                }

                // if we release mouse button, stop moving (incase)
                if (Input.GetMouseButtonUp(0))
                {
                    GrabbedObject = false;
                }

                // if holding mouse button down
                if (Input.GetMouseButton(0))
                {
                    // if we hit the building
                    if (GrabbedObject)
                    {
                        inputRay = mainCamera.ScreenPointToRay(Input.mousePosition); // fire ray
                        // if ray hits on ground
                        if(gameController.RaycastCareForUI(inputRay, 1000, GroundLayer.value, out inputRayHit, Input.mousePosition))
                        {
                            MoveBuilding(inputRayHit.point); // move building
                        }
                    }
                    else
                    {
                        // if we're moving it through a button, cast the ray 
                        if(GrabbedObjectFromButton)
                        {
                            inputRay = mainCamera.ScreenPointToRay(Input.mousePosition); // fire ray
                            // if ray hits on ground
                            if(Physics.Raycast(inputRay, out inputRayFromButtonHit, 1000, GroundLayer.value))
                            {
                                MoveBuilding(inputRayFromButtonHit.point + BuildingMoveButtonOffset); // move building
                            }
                        }
                    }

                    // if we're rotating the building
                    if (Rotating)
                    {
                        RotateBuilding(Input.mousePosition); // rotate building
                    }
                }

                #endregion
            }


            // update position in scene
            CurrentBuildingObj.transform.position = BuildingToPos;
            CurrentBuildingObj.transform.rotation = Quaternion.Euler(BuildingToRot);
        }
	}

    #region External Calls

    // called when button pressed
    public void ToggleConstructionMode()
    {
        // Returns before the click sound, so nothing plays while the shop panel is open.
        if (uiHandler.ShopPanelOpen) // if shop panel open, do nothing
            return;

        AudioManager.instance.PlayUISound(0);


        // if not in edit mode
        if (!InConstructionMode)
        {
            EnterConstructionMode();
        }
        else
        {
            ExitConstructionMode(); // if in edit mode, exit
        }
    }

    public void EnterConstructionMode()
    {
        // Calling this while already in construction mode does nothing.
        if (InConstructionMode)
            return;

        // turn off egg shop (first: closing it exits construction mode)
        if (uiHandler.EggShopOpen)
            uiHandler.ToggleEggShop();

        infoRingHandler.ButtonHolder.gameObject.SetActive(false);
        infoRingHandler.QuickInfoHolder.gameObject.SetActive(false);
        infoRingHandler.EditHolder.gameObject.SetActive(true);

        // if we have a selected building, edit it!
        if(infoRingHandler.CurrentTarget)
        {
            CurrentBuildingObj = infoRingHandler.CurrentTarget.gameObject;
            StartBuildingEdit(infoRingHandler.SelectedBuildingInScene, infoRingHandler.SelectedBuilding, infoRingHandler.EditHolder);
        }

        // Set after StartBuildingEdit, which only checks IsConstructing.
        InConstructionMode = true;
        ConstructionModeTitle.SetActive(true); // toggle UI
        if(infoRingHandler.UpgradeInterface.isOpen)
            infoRingHandler.UpgradeInterface.HidePanel();
    }

    public void ExitConstructionMode()
    {
        if (!InConstructionMode)
            return;

        // Cleared before StopBuildingEdit is reached, so that method takes its !InConstructionMode
        // branch and restores the selected-building material.
        InConstructionMode = false;

        infoRingHandler.ButtonHolder.gameObject.SetActive(true);
        infoRingHandler.QuickInfoHolder.gameObject.SetActive(true);
        infoRingHandler.EditHolder.gameObject.SetActive(false);

        // if constructing
        if (IsConstructing)
        {
            // Shop placements are cancelled and destroyed with no charge. Edits are either
            // committed or reverted.
            if (FromShop == true)
                StopBuilding(true);
            else
                StopBuildingEdit();
        }

        ConstructionModeTitle.SetActive(false); // incase
    }

    // called when button from construction ui clicked
    public void StartBuilding(int buildingID, bool fromShop)
    {
        // A second start while placing or editing is ignored. The current target is not replaced.
        if (IsConstructing) // if already constructing, return
            return;

        collisionChecker.ResetCollisionChecker(); // temporarily  reset collision checker
        interactionColChecker.ResetCollisionChecker();
        displayedWarning = false; // grant warning message when action chosen but user hasn't been warned yet (only when deleting)

        // set current UI and current building
        CurrentUI = ConstructionUI;

        Vector3 ScreenCenter;
        ScreenCenter = new Vector3();
        ScreenCenter.x = Screen.width / 2;
        ScreenCenter.y = Screen.height / 2;

        // spawn in building
        CurrentBuildingID = buildingID;
        CurrentBuildingObj = Instantiate(gameController.BuildingPrefabs[gameController.BaseBuildings[buildingID].PrefabPointID].DefaultPrefab, null); // spawn in building
        currentBuildingHelper = CurrentBuildingObj.GetComponent<IInteractionHelper>();
        CurrentBuildingInScene = CurrentBuildingObj.GetComponent<BuildingInScene>();

        inputRay = mainCamera.ScreenPointToRay(ScreenCenter); // cast ray from middle of screen down
        // If the centre ray misses the ground, BuildingToPos keeps its previous value and Update
        // moves the new building there.
        if(Physics.Raycast(inputRay, out inputRayHit, 1000, GroundLayer.value))
        {
            BuildingToPos = inputRayHit.point; // add position to BuildingToPos
            CurrentBuildingObj.transform.position = BuildingToPos; // move building to it
        }

        // turn on collision checker
        collisionChecker.gameObject.SetActive(true);
        interactionColChecker.gameObject.SetActive(true);

        // set up collision checker to be box collider of building
        collisionChecker.SetUpCollisionChecker(CurrentBuildingObj.GetComponent<BoxCollider>());
        // Requires the prefab's helper to have at least one interaction point. Only the first
        // point's trigger is checked.
        interactionColChecker.SetUpCollisionChecker(currentBuildingHelper.Points[0].triggerCollider, currentBuildingHelper);
        interactionColChecker.currentBuilding = CurrentBuildingObj;
        collisionChecker.currentBuilding = CurrentBuildingObj;

        // grab the base building so we can use its space and cost
        CurrentBuilding = gameController.BaseBuildings[buildingID];

        // give it an initial rotation
        BuildingToRot = CurrentBuildingObj.transform.rotation.eulerAngles;

        // calc if current pos is on farm
        if (boundsHandler.CurrentFarmBounds.Contains(CurrentBuildingObj.transform.position))
            IsOnFarm = true;
        else
            IsOnFarm = false;

        // declare that we're constructing
        FromShop = fromShop;
        // Set last. From the next Update on, the building follows input and BuildingToPos.
        IsConstructing = true;
    }

    // called when an interaction ring button is clicked
    public void StartBuildingEdit(BuildingInScene buildingToEdit, Building buildingReference, RectTransform toUI)
    {
        // if constructing,
        if (IsConstructing)
            return;

        displayedWarning = false; // no warning message when attempting to delete the building after interacting with it
        TempCollisionImageEdit.enabled = false;

        CurrentUI = toUI; // set current UI

        // set currentbuilding
        CurrentBuildingObj = buildingToEdit.gameObject; // set building variables
        currentBuildingHelper = CurrentBuildingObj.GetComponent<IInteractionHelper>(); // grab helper
        CurrentBuildingInScene = buildingToEdit;
        CurrentBuilding = buildingReference;

        Vector3 ScreenCenter;
        ScreenCenter = new Vector3();
        ScreenCenter.x = Screen.width / 2;
        ScreenCenter.y = Screen.height / 2;

        // turn on collision checker
        collisionChecker.gameObject.SetActive(true);
        interactionColChecker.gameObject.SetActive(true);

        // set up collision checker to be box collider of building
        collisionChecker.SetUpCollisionChecker(CurrentBuildingObj.GetComponent<BoxCollider>());
        interactionColChecker.SetUpCollisionChecker(currentBuildingHelper.Points[0].triggerCollider, currentBuildingHelper);
        interactionColChecker.currentBuilding = CurrentBuildingObj;
        collisionChecker.currentBuilding = CurrentBuildingObj;

        // grab initial building rotations
        InitialBuildingPosition = buildingReference.buildingPosition.Value();
        InitialBuildingRotation = CurrentBuildingObj.transform.rotation.eulerAngles;

        // Edits start from the saved position, not the transform. If the two differ, the building
        // jumps to the saved one on the next Update.
        BuildingToPos = buildingReference.buildingPosition.Value();
        BuildingToRot = CurrentBuildingObj.transform.rotation.eulerAngles;

        // The base type ID is recovered by name, so building names must map to exactly one base
        // building.
        CurrentBuildingID = gameController.GrabBaseBuilding(CurrentBuilding.Name).ID;
        // calc if current pos is on farm
        if (boundsHandler.CurrentFarmBounds.Contains(CurrentBuildingObj.transform.position))
            IsOnFarm = true;
        else
            IsOnFarm = false;

        // declare that we're constructing
        FromShop = false;
        IsConstructing = true;
    }

    // called when panel buttons pressed down
    public void CalcMoveButtonOffset(Vector2 inputPos)
    {
        inputRayFromButton = mainCamera.ScreenPointToRay(inputPos);
        Physics.Raycast(inputRayFromButton, out inputRayFromButtonHit, 1000, GroundLayer.value);
        // Stores how far the building sits from the ground point under the pointer, so later moves
        // keep that same gap.
        BuildingMoveButtonOffset = CurrentBuildingObj.transform.position - inputRayFromButtonHit.point;
    }

    public void MoveBuilding(Vector3 toPos)
    {
        BuildingToPos = toPos; // move building

        // calc if current pos is on farm
        if (boundsHandler.CurrentFarmBounds.Contains(toPos))
            IsOnFarm = true;
        else
            IsOnFarm = false;
    }

    public void RotateBuilding(Vector3 fromInputPos)
    {
        inputPos = fromInputPos; // get distance between focus point of rotating - UI panel/second touch and building
        localPos = CurrentUI.transform.position; // rotating UI object
        relPos = localPos - inputPos;
        relPos.Normalize(); // make distance values 0 - 1
        // Atan2(x, y) measures the angle from the +y axis. Example: relPos (1, 0) gives 90 + 64 =
        // 154 degrees, added to InitialBuildingRot.y.
        addAngle = Mathf.Atan2(relPos.x, relPos.y) * Mathf.Rad2Deg + 64; // get angle between the two points (+64 as an offset to point towards building) 
        finalAngle = InitialBuildingRot.y + addAngle; // add initial rotation of building + angle difference to angle it's rotating at
        BuildingToRot.y = finalAngle; // rotate building
    }

    // called when UI tick button pressed.
    public void TryPlacing()
    {
        if(CanPlace)
        {
            StopBuilding(false);
        }
    }

    public void StopBuilding(bool cancel)
    {
        // incase - move UI away
        ConstructionUI.localPosition = new Vector3(0, -500, 0);


        // if cancelled
        if (cancel)
        {
            // revert material
            CurrentBuildingInScene.currentRenderer.material = BuildingNormalMaterial;

            CurrentBuilding = null;
            CurrentBuildingInScene = null;
            collisionChecker.ResetCollisionChecker();
            interactionColChecker.ResetCollisionChecker();
            Destroy(CurrentBuildingObj);
            CurrentBuildingObj = null;
            IsConstructing = false;
            GrabbedObject = false;
        }
        else
        {
            AudioManager.instance.PlayAudioPerformer(DustSystem.transform, AudioManager.AudioPerformerType.Building, false); // play build sound

            // spawn dust
            DustSystem.transform.position = CurrentBuildingObj.transform.position + new Vector3(0, 0.25f, 0);
            DustSystem.Play(); // play new system

            IsConstructing = false;
            GrabbedObject = false;
            GrabbedObjectFromButton = false;
            Rotating = false;

            // turn off collision checker temporarily
            collisionChecker.ResetCollisionChecker();
            interactionColChecker.ResetCollisionChecker();
            // Only the building collision checker is deactivated here.
            collisionChecker.gameObject.SetActive(false);

            // go through buildings array, find first empty entry
            int CloneCount = 0; int IDAddOn = 0;
            int BuildingArrayPosition = -1;

            // Slots with ID -1 are free. CloneCount only counts same-type buildings in slots
            // before the first free one, so the name suffix is capped at Amount + 1. Example:
            // Amount 3 with one match before the free slot gives "Name 2"; with four matches it
            // gives "Name 4".
            for(int i = 0; i < gameController.Buildings.Length; i++)
            {
                // loop to calculate how many buildings with same ID
                if (gameController.Buildings[i].BaseBuildingID == CurrentBuildingID)
                    CloneCount++;

                // when we find an empty building, update the building and set current building to that
                if(gameController.Buildings[i].ID == -1)
                {
                    gameController.Buildings[i].SetToDefault(CurrentBuilding);

                    if (CloneCount < gameController.BaseBuildings[CurrentBuildingID].Amount)
                        IDAddOn = (CloneCount + 1);
                    else
                        IDAddOn = (gameController.BaseBuildings[CurrentBuildingID].Amount + 1);

                    gameController.Buildings[i].PublicFacingName = gameController.Buildings[i].Name + " " + IDAddOn;
                    // ID is set to the slot index. DeleteBuilding depends on this when it looks up
                    // Buildings[CurrentBuilding.ID].
                    gameController.Buildings[i].ID = i;

                    // if this item drains, declare this
                    if (gameController.Buildings[i].DoesDrain())
                        gameController.Buildings[i].StartDrains();

                    CurrentBuilding = gameController.Buildings[i];
                    BuildingArrayPosition = i;
                    break; // stop searching once an empty slot is found
                }
            }

            // if? error incase we didnt find an empty growing socket (IT SHOULD NEVER HAPPEN)
            if(BuildingArrayPosition == -1)
            {
                AlertManager.instance.ActivateWarningAlert("Max Buildings!", "You've made 200 buildings and run out of space on your farm! Try removing some older buildings first.");
                // The return comes before RemoveCash, so a full building array destroys the
                // spawned object and charges nothing.
                StopBuilding(true); // cancel construction
                return;
            }

            // new to chickenfarm 2 - give buildings a reference to their position + rotation in scene for saving
            if (CurrentBuilding.buildingPosition == null)
                CurrentBuilding.buildingPosition = new Vector3Class();
            if (CurrentBuilding.buildingRotation == null)
                CurrentBuilding.buildingRotation = new Vector3Class();
            CurrentBuilding.buildingPosition.SetVector(CurrentBuildingObj.transform.position);
            CurrentBuilding.buildingRotation.SetVector(CurrentBuildingObj.transform.rotation.eulerAngles);

            CurrentBuildingInScene.currentRenderer.material = BuildingNormalMaterial; // change to default material
            CurrentBuildingInScene.thisBuilding = CurrentBuilding; // give it a reference to its construction data
            gameController.inScene.Add(CurrentBuildingInScene); // add rendererContainer to scene array

            // run functions to update UI
            gameController.CalcSpace();
            gameController.CalcFood();
            gameController.CalcWater();
            gameController.CalcHappiness();

            // remove cash
            gameController.RemoveCash(gameController.BaseBuildings[CurrentBuildingID].CurrCost);
            gameController.BaseBuildings[CurrentBuildingID].Amount++; // increment amount of base building bought

            // run this agaion, since we now own more and it's gone up in price
            gameController.BaseBuildings[CurrentBuildingID].CalcBaseCurrCost();

            uiHandler.UpdateShopPanelButtonCosts(); // update shop button cost UI
            uiHandler.UpdateItemCost(gameController.BaseBuildings[CurrentBuildingID].CurrCost); // update buy button UI

            // update some gameplay systems
            Grid.instance.UpdateGrid();

            // fire off values with any delegates
            if (OnConstruct != null)
                OnConstruct(CurrentBuildingID);

            // Cleared so the placed building is no longer the construction target.
            CurrentBuilding = null;
            CurrentBuildingObj = null;
            CurrentBuildingInScene = null;
        }
    }

    public void StopBuildingEdit()
    {
        IsConstructing = false;
        GrabbedObject = false;
        GrabbedObjectFromButton = false;
        Rotating = false;

        // turn off collision checker temporarily
        collisionChecker.ResetCollisionChecker();
        interactionColChecker.ResetCollisionChecker();
        collisionChecker.gameObject.SetActive(false);
        TempCollisionImageEdit.enabled = false;

        if (!InConstructionMode)
        {
            // if we're not the selected building, turn to default materials
            if (infoRingHandler.SelectedBuildingInScene != CurrentBuildingInScene)
            {
                CurrentBuildingInScene.currentRenderer.material = BuildingNormalMaterial;
            }
            else // else set to selected materials
            {
                CurrentBuildingInScene.currentRenderer.material = BuildingGoodMaterial;
            }
        }
        else
        {
            CurrentBuildingInScene.currentRenderer.material = BuildingNormalMaterial; // change to default material
        }

        // Commits the moved position and rotation only if the last Update found the spot valid.
        // Otherwise it reverts to where the edit started. IsConstructing is already false, so
        // Update will not overwrite the revert.
        if (CanPlace == true && interactionColChecker.canPlace == true)
        {
            CurrentBuilding.buildingPosition.SetVector(CurrentBuildingObj.transform.position);
            CurrentBuilding.buildingRotation.SetVector(CurrentBuildingObj.transform.rotation.eulerAngles);
            Grid.instance.UpdateGrid();

            // spawn dust
            DustSystem.transform.position = CurrentBuildingObj.transform.position + new Vector3(0, 0.25f, 0);
            DustSystem.Play(); // play new system
            AudioManager.instance.PlayAudioPerformer(DustSystem.transform, AudioManager.AudioPerformerType.Building, false); // play build sound
        }
        else
        {
            // Restores the position and rotation captured when the edit began.
            CurrentBuildingObj.transform.position = InitialBuildingPosition;
            CurrentBuildingObj.transform.rotation = Quaternion.Euler(InitialBuildingRotation);
        }
    }

    public void CloneBuilding()
    { 
        if (!CanPlace)
            return;

        StopBuilding(false);

        // CurrentBuildingID survives StopBuilding, so the clone uses the same type. The cash check
        // uses the cost already raised by the placement just made.
        if(gameController.CurrentCash >= gameController.BaseBuildings[CurrentBuildingID].CurrCost)
        {
            StartBuilding(CurrentBuildingID, true);
            // Applied after StartBuilding so it offsets the centre-of-screen spawn point. It takes
            // effect on the next Update.
            BuildingToPos += new Vector3(3, 0, 0); // offset 3 meters in x axis so they're not overlapping
        }
    }

    public void DeleteBuilding()
    {
        if(CurrentBuilding.DoesGive(Building.GiveType.Food))
        {
            // Blocks deletion if removing what this building gives would push the supply below
            // zero. Example: 5 food available and a building giving 8 leaves -3, so it is refused.
            if(gameController.CurrentFoodAvaliable - CurrentBuilding.GiveAmountOf(Building.GiveType.Food) < 0)
            {
                AlertManager.instance.ActivateWarningAlert("Food Shortage!", "You cannot delete this building as it will cause a food shortage!");
                return;
            }
        }

        if (CurrentBuilding.DoesGive(Building.GiveType.Water))
        {
            if (gameController.CurrentWaterAvaliable - CurrentBuilding.GiveAmountOf(Building.GiveType.Water) < 0)
            {
                AlertManager.instance.ActivateWarningAlert("Water Shortage!", "You cannot delete this building as it will cause a water shortage!");
                return;
            }
        }

        if (CurrentBuilding.DoesGive(Building.GiveType.Space))
        {
            if (gameController.AvaliableSpace - CurrentBuilding.GiveAmountOf(Building.GiveType.Space) < 0)
            {
                AlertManager.instance.ActivateWarningAlert("Space Shortage!", "You cannot delete this building, you won't have enough space without it!");
                return;
            }
        }

        if(CurrentBuilding.DoesGive(Building.GiveType.Incubation))
        {
            if(CurrentBuilding.IncEggID != -1)
            {
                AlertManager.instance.ActivateWarningAlert("Incubating Egg!", "You cannot delete this building, it's currently incubating an egg!");
                return;
            }
        }


        // Deletion needs two presses unless SkipDeleteMessages is set. The supply checks above run
        // again on every press, and StartBuilding/StartBuildingEdit clear displayedWarning.
        if (!displayedWarning && !gameController.SkipDeleteMessages)
        {
            AlertManager.instance.ActivateWarningAlert("Delete Building", "This will delete this building. You will receive half the cash you spent back. Press the Delete button again to confirm.");
            displayedWarning = true;
            return;
        }

        IsConstructing = false;
        GrabbedObject = false;
        GrabbedObjectFromButton = false;
        Rotating = false;

        gameController.LockRaySelection = true;

        infoRingHandler.HideRing(); // hide ring + reset variables

        collisionChecker.ResetCollisionChecker(); // reset collision checker
        collisionChecker.transform.parent = this.transform; // reparent collision checker here incase, so it doesnt spawn into another gameobject/parent etc
        interactionColChecker.OnBuildingDelete(); // remove egg from scene if it's incubating

        interactionColChecker.gameObject.SetActive(false);
        collisionChecker.gameObject.SetActive(false); // turn off collision checker
        TempCollisionImageEdit.enabled = false; // incase not turned off in ex. - when spawn butotn pressed in the socket edit mode

        gameController.inScene.Remove(CurrentBuildingInScene); // remove building from scene array

        // reduce building amount bought
        gameController.BaseBuildings[CurrentBuildingID].Amount--;

        // recalc cost
        gameController.BaseBuildings[CurrentBuildingID].CalcBaseCurrCost();

        // cash back for you!
        gameController.AddCash(gameController.BaseBuildings[CurrentBuildingID].CurrCost / 2);

        // updte UI
        uiHandler.UpdateShopPanelButtonCosts(); // update shop button cost UI
        uiHandler.UpdateItemCost(gameController.BaseBuildings[CurrentBuildingID].CurrCost);

        // reset that id's building
        gameController.Buildings[CurrentBuilding.ID].ResetEverything();
        CurrentBuilding = null;

        // go through chickens, see if any had their id in the coop saved
        for(int i = 0; i < chickenHandler.Chickens.Length; i++)
        {
            if(chickenHandler.Chickens[i].isAssigned)
            {
                // Buildings[...].ID is -1 once a slot is reset, so this finds chickens whose coop
                // was the one just deleted and moves them to another coop, taking one unit of its
                // space.
                if (gameController.Buildings[chickenHandler.Chickens[i].AssignedCoopID].ID == -1)
                {
                    // reassign chicken to new open coop + readd space
                    chickenHandler.Chickens[i].AssignedCoopID = gameController.GrabEmptyCoop().ID;
                    gameController.Buildings[chickenHandler.Chickens[i].AssignedCoopID].UpdateUsedAmount(1, Building.GiveType.Space);
                }
            }
        }

        // spawn dust
        DustSystem.transform.position = CurrentBuildingObj.transform.position + new Vector3(0, 0.25f, 0);
        DustSystem.Play(); // play new system

        // destroy building object
        Destroy(CurrentBuildingInScene.gameObject);

        // run functions to update UI
        gameController.CalcSpace();
        gameController.CalcFood();
        gameController.CalcWater();
        gameController.CalcHappiness();

        if (BuildingDeleted != null)
            BuildingDeleted(CurrentBuildingInScene);
    }

    #endregion
}
