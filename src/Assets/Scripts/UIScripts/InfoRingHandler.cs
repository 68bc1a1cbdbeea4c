/*
 * Drives an on-screen ring of building controls that follows the selected building, together with
 * its quick stats, its refill or egg-sale bar and the egg-hatching pop-up.
 * AssignBuildingAsSelected stores the building and its resource class in shared fields. ShowRing
 * reads those fields and CurrentTarget to place, scale and fill the ring. HideRing clears the same
 * fields and parks every piece at offscreenVector. While the ring is up, Update re-projects the
 * target each frame, refreshes the bar and moves to the target camera once an incubating egg has
 * hatched. ShowHatchedEggInfo opens the hatch pop-up, and HideHatchedEggInfo closes it, either
 * directly or through TappedHatchButton after a short wait.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoRingHandler : MonoBehaviour
{
	public Camera MainCamera = default;
	public GameController gameController = default;
	public ConstructionHandler constructionHandler = default;
	public UIHandler uIHandler = default;
	public ChickenHandler chickenHandler = default;
	[FoldoutGroup("Hatch UI")] public GameObject hatchButton = default;
	[FoldoutGroup("Hatch UI")] public bool showingHatchedInfo = default;
	/// <summary>
	/// Seconds the hatch pop-up has been up since the incubator emptied. Update adds to it, and
	/// TappedHatchButton only closes the pop-up once it reaches 1.5.
	/// </summary>
	private float hatchWaitTime = default;
	private bool hatchInfoIO = default;
	[FoldoutGroup("Hatch UI")] public GameObject hatchedEggStatHolder = default;
	[FoldoutGroup("Hatch UI")] public Animator hatchedEggStatAnimator = default;
	[FoldoutGroup("Hatch UI")] public TextMeshProUGUI hatchedEggName = default;
	[FoldoutGroup("Hatch UI")] public TextMeshProUGUI hatchedEggRarity = default;
	[FoldoutGroup("Hatch UI")] public TextMeshProUGUI hatchedEggQuality = default;
	[FoldoutGroup("Hatch UI")] public TextMeshProUGUI hatchedEggHappiness = default;
	[FoldoutGroup("Hatch UI")] public TextMeshProUGUI hatchedEggFood = default;
	[FoldoutGroup("Hatch UI")] public TextMeshProUGUI hatchedEggWater = default;
	[FoldoutGroup("Hatch UI")] public TextMeshProUGUI hatchedEggSpace = default;
	/// <summary>
	/// Colours for zero, gain and loss values in the hatch pop-up. Egg quality uses only the zero
	/// and positive colours; happiness uses all three.
	/// </summary>
	[FoldoutGroup("Hatch UI")] public Color hatchedEggZeroColor = default;
	[FoldoutGroup("Hatch UI")] public Color hatchedEggPositiveColor = default;
	[FoldoutGroup("Hatch UI")] public Color hatchedEggNegativeColor = default;

	public Transform CurrentTarget = default;
	public Building SelectedBuilding = default;
	public BuildingInScene SelectedBuildingInScene = default;

	public InfoPanelInterface DefaultInterface = default;
	public InfoPanelInterface UpgradeInterface = default;
	public InfoPanelInterface ToyInterface = default;

	public bool ShowingInfoRing = default;		 //is the info ring up?
	public bool ShowingQuickInfo = default;		 //is the quickinfo section up?
	public bool ShowingInfoPanel = default;		 //is the info panel up?
	public bool InEditMode = default;			 //are we easily able to edit the selected building?

	public RectTransform QuickInfoHolder = default;
	public RectTransform ButtonHolder = default;
	public RectTransform EditHolder = default;
	public RectTransform RefillStatsHolder = default;
	public RectTransform CanvasRect = default;
	public GameObject UpgradeButton = default;
	public GameObject EggShopButton = default;
	public GameObject CustomizeButton = default;
	public GameObject CloseButton = default;

	public Image UpgradeButtonImage = default;
	public Sprite UpgradeSprite = default;
	public Sprite InfoSprite = default;
	/// <summary>
	/// Half the canvas size, set in Start. Subtracting it from a canvas-scaled viewport point
	/// places the viewport centre at local position zero.
	/// </summary>
	private Vector2 InfoRingOffset = default;
	private Vector2 InfoRingViewportPosition = default;

	public TextMeshProUGUI RefillStatsText = default;
	public Image RefillBarImage = default;
	public GameObject RefillBarButton = default;
	public TextMeshProUGUI RefillCostText = default;
	public GameObject SellEggsButton = default;

	/// <summary>
	/// Design-time spot of the refill button, captured in Start. The refill and sell-eggs buttons
	/// take turns in this slot, and the other one is parked offscreen.
	/// </summary>
	private Vector3 RefillButtonPos = default;

	public RectTransform MostStatsTransform = default;

	/// <summary>
	/// Set by ShowRing from the building's collider height. Update scales the button holder's
	/// height from this base as the camera zooms.
	/// </summary>
	public Vector3 ButtonsBasePosition = default;
	[ReadOnly]
	public Vector3 ButtonsRelPosition = default;
	public Vector3 MostStatsBasePosition = default;
	[ReadOnly]
	public Vector3 MostStatsRelPosition = default;
	public Vector3 IncuStatsBasePosition = default;
	[ReadOnly]
	public Vector3 IncuStatsRelPosition = default;

	public GameObject QuickSpaceStats = default;
	public GameObject QuickFoodStats = default;
	public GameObject QuickWaterStats = default;
	public GameObject QuickHappyStats = default;
	public GameObject QuickIncubatorStats = default;
	public TextMeshProUGUI QuickSpaceValue = default;
	public TextMeshProUGUI QuickFoodValue = default;
	public TextMeshProUGUI QuickWaterValue = default;
	public TextMeshProUGUI QuickHappyValue = default;
	public TextMeshProUGUI QuickIncbuatorValue = default;

	/// <summary>
	/// Ring parts are hidden by moving them here rather than by deactivating them. Showing a part
	/// again means restoring a stored position or zero.
	/// </summary>
	public Vector3 offscreenVector = new Vector3();

	private Vector3 InfoRingScale = new Vector3();
	private Vector2 InfoRingProportionalPosition = new Vector2();

	private Vector3 QuickIncubatorPos = default;

	private Vector2 InfoPos = new Vector2();

	/// <summary>
	/// Cached for each selection and read by Update to pick which bar to refresh. If both are true,
	/// the drain case wins.
	/// </summary>
	private bool selectedBuildingDoesDrain = default;
	private bool selectedBuildingDoesEggStorage = default;
	/// <summary>
	/// Float copies of the used and given amounts, so the bar fill is a floating-point ratio: 4
	/// used of 10 fills 0.4.
	/// </summary>
	private float selectedBuildlingUsedFloat = default;
	private float selectedBuildlingGivesFloat = default;
	private GiveClass selectedBuildingGiveClass = default;

	/// <summary>
	/// Animator id of the Init trigger. It is hashed once in Start and fired each time the hatch
	/// pop-up opens.
	/// </summary>
	private int hatchInitHash = default;

	/// <summary>
	/// Chicken spawned by the last hatch. HideHatchedEggInfo ends its spawn state and then clears
	/// it, so this must be set before that call.
	/// </summary>
	private ChickenAI hatched = default;

	/// <summary>
	/// Captures layout values that later code depends on. The selection starts empty, so Update
	/// skips its stat refresh until a building is chosen.
	/// </summary>
	void Start()
	{
		this.SelectedBuilding = null;
		this.InfoRingOffset = new Vector2(CanvasRect.sizeDelta.x / 2, CanvasRect.sizeDelta.y / 2);
		this.hatchInitHash = Animator.StringToHash("Init");
		this.RefillButtonPos = RefillBarButton.transform.localPosition;
		this.QuickIncubatorPos = QuickIncubatorStats.transform.localPosition;
	}

	void Update()
	{
		// While the ring or quick info is up, the ring is pinned over the target every frame. A
		// target that has become null hides everything instead.
		if ((ShowingInfoRing || ShowingQuickInfo))
		{
			if ((CurrentTarget != null))
			{
				// While the target camera is in use, the ring stays where the hatch flow parked
				// it, and no re-projection happens.
				if ((!gameController.usingTargetCam))
				{
					// Viewport point (0..1) times canvas size, minus half the canvas. With a
					// 1920x1080 canvas, a target at viewport (0.75, 0.5) gives (1440, 540) - (960,
					// 540) = (480, 0).
					InfoRingViewportPosition = MainCamera.WorldToViewportPoint(CurrentTarget.position);
					InfoRingProportionalPosition.x = InfoRingViewportPosition.x * CanvasRect.sizeDelta.x;
					InfoRingProportionalPosition.y = InfoRingViewportPosition.y * CanvasRect.sizeDelta.y;
					InfoPos.x = InfoRingProportionalPosition.x - InfoRingOffset.x;
					InfoPos.y = InfoRingProportionalPosition.y - InfoRingOffset.y;
					this.transform.localPosition = InfoPos;
					// Scale is 6 / orthographicSize, kept between 0.75 and 1.5. Size 6 gives 1;
					// size 3 would give 2 and is capped at 1.5; size 12 gives 0.5 and is raised to
					// 0.75.
					InfoRingScale.x = Mathf.Clamp((1 / (MainCamera.orthographicSize / 6)), .75f, 1.5f);
					InfoRingScale.y = Mathf.Clamp((1 / (MainCamera.orthographicSize / 6)), .75f, 1.5f);
					InfoRingScale.z = Mathf.Clamp((1 / (MainCamera.orthographicSize / 6)), .75f, 1.5f);
					// Button height shrinks as the camera zooms out. It is the base times 8 /
					// orthographicSize, clamped from base/1.75 to base. With a base of 150, size
					// 16 gives 75, raised to about 85.7; size 4 gives 300, capped at 150.
					ButtonsRelPosition.y = Mathf.Clamp((ButtonsBasePosition.y * (1 / (MainCamera.orthographicSize / 8))), ButtonsBasePosition.y / 1.75f, ButtonsBasePosition.y);
					ButtonHolder.transform.localPosition = ButtonsRelPosition;
					this.transform.localScale = InfoRingScale;
				}
			}
			else
			{
				HideRing();
			}
		}

		// The bar is refreshed every frame, so refills, drains and stored eggs show without
		// reselecting the building.
		if ((SelectedBuildingInScene != null))
		{
			if ((selectedBuildingDoesDrain))
			{
				// The label's maximum comes from GiveAmountOf, while the fill and the cost below
				// use the give class's own GiveAmount.
				RefillStatsText.text = string.Format("{0}/{1}", selectedBuildingGiveClass.UsedAmount, SelectedBuilding.GiveAmountOf(selectedBuildingGiveClass.Type));
				if ((selectedBuildingGiveClass.UsedAmount > 0))
				{
					selectedBuildlingGivesFloat = selectedBuildingGiveClass.GiveAmount;
					selectedBuildlingUsedFloat = selectedBuildingGiveClass.UsedAmount;
					RefillBarImage.fillAmount = selectedBuildlingUsedFloat / selectedBuildlingGivesFloat;
				}
				else
				{
					RefillBarImage.fillAmount = 0.0f;
				}
				if ((selectedBuildingGiveClass.UsedAmount < SelectedBuilding.GiveAmountOf(selectedBuildingGiveClass.Type)))
				{
					// Refill price is the missing amount times the per-unit cost. Giving 10 with 4
					// used at a cost of 5 shows (10 - 4) * 5 = 30.
					RefillCostText.text = GameController.FormatNumber((selectedBuildingGiveClass.GiveAmount - selectedBuildingGiveClass.UsedAmount) * selectedBuildingGiveClass.RefillCost);
				}
				else
				{
					RefillCostText.text = "Full";
				}
			}
			else if ((selectedBuildingDoesEggStorage))
			{
				// Egg storage shows stored eggs against capacity, with no refill cost.
				RefillStatsText.text = string.Format("{0}/{1}", selectedBuildingGiveClass.UsedAmount, SelectedBuilding.GiveAmountOf(Building.GiveType.EggStorage));
				if ((selectedBuildingGiveClass.UsedAmount > 0))
				{
					selectedBuildlingGivesFloat = SelectedBuilding.GiveAmountOf(Building.GiveType.EggStorage);
					selectedBuildlingUsedFloat = selectedBuildingGiveClass.UsedAmount;
					RefillBarImage.fillAmount = selectedBuildlingUsedFloat / selectedBuildlingGivesFloat;
				}
				else
				{
					RefillBarImage.fillAmount = 0.0f;
				}
			}

			if (SelectedBuilding.DoesGive(Building.GiveType.Incubation))
			{
				if ((SelectedBuilding.IncEggID != -1))
				{
					// A hatched egg with hatch animations on starts the hatch scene. The ring is
					// parked offscreen, panels are closed, the hatch button is centred and the
					// camera moves onto the building. The usingTargetCam check skips this while
					// the target camera is in use.
					if (chickenHandler.IncubatingEggs[SelectedBuilding.IncEggID].Hatched)
					{
						if (!gameController.SkipHatchAnims)
						{
							if (!gameController.usingTargetCam)
							{
								SelectedBuildingInScene.currentRenderer.material = gameController.DefaultMaterial;
								this.transform.localPosition = offscreenVector;
								if ((UpgradeInterface.isOpen))
								{
									UpgradeInterface.HidePanel();
								}
								if ((uIHandler.EggShopOpen))
								{
									uIHandler.ToggleEggShop();
								}
								hatchButton.transform.localPosition = Vector3.zero;
								gameController.SwitchTargetCamera(true, SelectedBuildingInScene.transform);
							}
						}
					}
					// The countdown label is rewritten every frame from the egg's remaining
					// seconds.
					uIHandler.EggPanelTimeSpan = System.TimeSpan.FromSeconds(chickenHandler.IncubatingEggs[SelectedBuilding.IncEggID].HatchCountdown);
					QuickIncbuatorValue.text = uIHandler.FromTimeSpan(uIHandler.EggPanelTimeSpan);
				}
				else
				{
					// Once the incubator is empty after a hatch, the pop-up is timed so
					// TappedHatchButton can enforce its 1.5-second minimum.
					if ((showingHatchedInfo))
					{
						hatchWaitTime += Time.deltaTime;
					}
					QuickIncbuatorValue.text = "Empty";
				}
			}
		}
	}

	/// <summary>
	/// Flips the panel flag kept here and shows or hides the panel to match. The egg shop is closed
	/// in both cases.
	/// </summary>
	public void ToggleUpgradeInterface()
	{
		ShowingInfoPanel = !ShowingInfoPanel;
		if ((ShowingInfoPanel))
		{
			UpgradeInterface.ShowPanel(this.SelectedBuilding);
		}
		else
		{
			UpgradeInterface.HidePanel();
		}
		if ((uIHandler.EggShopOpen))
		{
			uIHandler.ToggleEggShop();
		}
		AudioManager.instance.PlayUISound(0);

	}

	/// <summary>
	/// Does nothing when the same building is passed again. Otherwise it removes the outline from
	/// the old building, ends any edit, caches the new building's resource class and lays out the
	/// refill or sell-eggs bar. Both ring flags are cleared, so ShowRing must run to display the
	/// ring.
	/// </summary>
	public void AssignBuildingAsSelected(BuildingInScene buildingInScene)
	{
		if ((buildingInScene != SelectedBuildingInScene))
		{
			//turn off selected if selected
			if (SelectedBuildingInScene)
			{
				SelectedBuildingInScene.currentRenderer.material = gameController.DefaultMaterial;
			}
			if ((constructionHandler.IsConstructing))
			{
				constructionHandler.StopBuildingEdit();
			}
			CurrentTarget = buildingInScene.transform;
			ShowingInfoRing = false;
			ShowingQuickInfo = false;
			hatchInfoIO = false;
			SelectedBuildingInScene = buildingInScene;
			hatchButton.transform.localPosition = offscreenVector;
			// The bar holder stays offscreen unless one of the branches below brings it back for a
			// draining or egg-storage building.
			RefillStatsHolder.transform.localPosition = offscreenVector;
			SelectedBuilding = buildingInScene.thisBuilding;
			selectedBuildingDoesDrain = SelectedBuilding.DoesDrain();
			selectedBuildingDoesEggStorage = SelectedBuilding.DoesGive(Building.GiveType.EggStorage);
			if (buildingInScene.thisBuilding.DoesGive(Building.GiveType.Incubation))
			{
				EggShopButton.SetActive(true);
			}
			else
			{
				EggShopButton.SetActive(false);
			}

			// At or past MaxLevel, the upgrade button switches to the info sprite.
			if (buildingInScene.thisBuilding.CurrLevel >= buildingInScene.thisBuilding.MaxLevel)
			{
				this.UpgradeButtonImage.sprite = InfoSprite;
			}
			else
			{
				UpgradeButtonImage.sprite = UpgradeSprite;
			}

			if (buildingInScene.thisBuilding.DoesDrain())
			{
				selectedBuildingGiveClass = SelectedBuilding.DrainingClass();
				// At max level, a bonus of the same type adds to the shown capacity: 10 given plus
				// a bonus of 5 shows used/15.
				if ((SelectedBuilding.AtMaxLevel))
				{
					if ((SelectedBuilding.MaxLevelBonus.Type == selectedBuildingGiveClass.Type))
					{
						RefillStatsText.text = string.Format("{0}/{1}", selectedBuildingGiveClass.UsedAmount, selectedBuildingGiveClass.GiveAmount + SelectedBuilding.MaxLevelBonus.GiveAmount);
					}
					else
					{
						RefillStatsText.text = string.Format("{0}/{1}", selectedBuildingGiveClass.UsedAmount, selectedBuildingGiveClass.GiveAmount);
					}
				}
				else
				{
					RefillStatsText.text = string.Format("{0}/{1}", selectedBuildingGiveClass.UsedAmount, selectedBuildingGiveClass.GiveAmount);
				}
				selectedBuildlingGivesFloat = selectedBuildingGiveClass.GiveAmount;
				selectedBuildlingUsedFloat = selectedBuildingGiveClass.UsedAmount;
				// With nothing used, the fill is set to 0 directly instead of dividing.
				if ((selectedBuildingGiveClass.UsedAmount > 0))
				{
					RefillBarImage.fillAmount = selectedBuildlingUsedFloat / selectedBuildlingGivesFloat;
				}
				else
				{
					RefillBarImage.fillAmount = 0.0f;
				}
				RefillBarButton.transform.localPosition = RefillButtonPos;
				if ((selectedBuildingGiveClass.UsedAmount < SelectedBuilding.GiveAmountOf(selectedBuildingGiveClass.Type)))
				{
					RefillCostText.text = GameController.FormatNumber((selectedBuildingGiveClass.GiveAmount - selectedBuildingGiveClass.UsedAmount) * selectedBuildingGiveClass.RefillCost);
				}
				else
				{
					RefillCostText.text = "Full";
				}

				// The draining layout puts the refill button in the shared slot and hides
				// sell-eggs. The egg-storage branch does the opposite.
				SellEggsButton.transform.localPosition = offscreenVector;
				RefillStatsHolder.transform.localPosition = Vector3.zero;
			}
			else if (buildingInScene.thisBuilding.DoesGive(Building.GiveType.EggStorage))
			{
				selectedBuildingGiveClass = SelectedBuilding.GrabGiveClass(Building.GiveType.EggStorage);
				RefillStatsText.text = string.Format("{0}/{1}", selectedBuildingGiveClass.UsedAmount, SelectedBuilding.GiveAmountOf(Building.GiveType.EggStorage));
				selectedBuildlingGivesFloat = SelectedBuilding.GiveAmountOf(Building.GiveType.EggStorage);
				selectedBuildlingUsedFloat = selectedBuildingGiveClass.UsedAmount;
				if ((selectedBuildingGiveClass.UsedAmount > 0))
				{
					RefillBarImage.fillAmount = selectedBuildlingUsedFloat / selectedBuildlingGivesFloat;
				}
				else
				{
					RefillBarImage.fillAmount = 0.0f;
				}

				SellEggsButton.transform.localPosition = RefillButtonPos;
				RefillBarButton.transform.localPosition = offscreenVector;
				RefillStatsHolder.transform.localPosition = Vector3.zero;
			}

			// An upgrade panel that is already open is pointed at the new building rather than
			// closed.
			if ((UpgradeInterface.isOpen))
			{
				UpgradeInterface.UpdateUpgradeInfo(SelectedBuilding);
			}
		}
	}

	public void PressedUpgradeButton()
	{
		UpgradeInterface.ShowPanel(SelectedBuilding);
		AudioManager.instance.PlayUISound(0);
	}

	/// <summary>
	/// Only starts an edit while construction mode is on. ShowRing calls this first, so selecting a
	/// building in construction mode starts editing it straight away.
	/// </summary>
	public void BeginEditBuildings()
	{
		if ((constructionHandler.InConstructionMode))
		{
			constructionHandler.StartBuildingEdit(SelectedBuildingInScene, SelectedBuilding, EditHolder);
		}
	}

	/// <summary>
	/// The alert is hidden only when the game controller reports that the refill went through; the
	/// click sound plays either way.
	/// </summary>
	public void RefillSelectedBuilding()
	{
		if ((gameController.RefillBuilding(SelectedBuilding)))
		{
			SelectedBuildingInScene.HideResourceAlert();
		}
		AudioManager.instance.PlayUISound(0);
	}

	public void SellEggsFromSelectedBuilding()
	{
		SelectedBuildingInScene.TappedCollectEggs();
	}

	/// <summary>
	/// Cash is checked before UpgradeBuilding. Buildings whose name contains Coop, or that are in
	/// the Fun category, skip the incubator refresh. Other buildings refresh the incubator panel
	/// only if they incubate and the egg shop is open.
	/// </summary>
	public void UpgradeSelectedBuilding()
	{
		if ((gameController.CurrentCash >= SelectedBuilding.LevelCurrCost))
		{
			gameController.UpgradeBuilding(SelectedBuilding);
			if (SelectedBuilding.Name.Contains("Coop") || SelectedBuilding.Category == Building.BCategory.Fun)
			{
				//don't even need to do anything here
			}
			else
			{
				//anything that is not a coop needs to check for incubator
				if (SelectedBuilding.DoesGive(Building.GiveType.Incubation) && uIHandler.EggShopOpen)
				{
					uIHandler.UpdateIncubatorPanel(SelectedBuildingInScene.thisBuilding);
				}
			}
		}
	}

	/// <summary>
	/// Checks cash against the multiplier's current cost, then refreshes the incubator panel if the
	/// egg shop is open.
	/// </summary>
	public void UpgradeIncubatorSpeed()
	{
		if ((gameController.CurrentCash >= SelectedBuildingInScene.thisBuilding.Multiplier.MultiCurrCost))
		{
			gameController.UpgradeBuildingMulti(SelectedBuilding);
			if ((uIHandler.EggShopOpen))
			{
				uIHandler.UpdateIncubatorPanel(SelectedBuildingInScene.thisBuilding);
			}
		}
	}

	/// <summary>
	/// Ends an edit only when it did not start from the shop. It then resets the selection and
	/// flags and parks the ring, hatch button, incubator stats and bar offscreen. Update calls this
	/// when the target becomes null, and HideHatchedEggInfo calls it when hatch animations are on.
	/// </summary>
	public void HideRing()
	{
		if ((constructionHandler.IsConstructing))
		{
			if (!constructionHandler.FromShop)
			{
				constructionHandler.StopBuildingEdit();
			}
		}
		if (SelectedBuildingInScene)
		{
			SelectedBuildingInScene.currentRenderer.material = gameController.DefaultMaterial;
		}
		if ((uIHandler.EggShopOpen))
		{
			uIHandler.ToggleEggShop();
		}
		if ((UpgradeInterface.isOpen))
		{
			UpgradeInterface.HidePanel();
		}

		InEditMode = false;
		CurrentTarget = null;
		hatchInfoIO = false;
		SelectedBuilding = null;
		SelectedBuildingInScene = null;
		ShowingInfoRing = false;
		ShowingQuickInfo = false;
		showingHatchedInfo = false;
		hatchedEggStatHolder.SetActive(false);
		hatchButton.transform.localPosition = offscreenVector;
		QuickIncubatorStats.transform.localPosition = offscreenVector;
		RefillStatsHolder.transform.localPosition = offscreenVector;
		this.transform.localPosition = offscreenVector;
	}

	/// <summary>
	/// Needs CurrentTarget and the selection set by AssignBuildingAsSelected, and does nothing
	/// while the shop panel is open. The outline and ShowingInfoRing are set in every path except
	/// one: a hatched egg with animations on hands over to the target camera and leaves the ring
	/// parked.
	/// </summary>
	public void ShowRing()
	{
		if (!uIHandler.ShopPanelOpen)
		{
			BeginEditBuildings();
			AssignQuickInfo();
			// Same projection and scale as in Update, done here because Update only follows the
			// ring once ShowingInfoRing is set further down.
			InfoRingViewportPosition = MainCamera.WorldToViewportPoint(CurrentTarget.position);
			InfoRingProportionalPosition.x = InfoRingViewportPosition.x * CanvasRect.sizeDelta.x;
			InfoRingProportionalPosition.y = InfoRingViewportPosition.y * CanvasRect.sizeDelta.y;
			InfoPos.x = InfoRingProportionalPosition.x - InfoRingOffset.x;
			InfoPos.y = InfoRingProportionalPosition.y - InfoRingOffset.y;
			this.transform.localPosition = InfoPos;
			InfoRingScale.x = Mathf.Clamp((1 / (MainCamera.orthographicSize / 6)), .75f, 1.5f);
			InfoRingScale.y = Mathf.Clamp((1 / (MainCamera.orthographicSize / 6)), .75f, 1.5f);
			InfoRingScale.z = Mathf.Clamp((1 / (MainCamera.orthographicSize / 6)), .75f, 1.5f);
			this.transform.localScale = InfoRingScale;

			QuickIncubatorStats.transform.localPosition = offscreenVector;
			if (SelectedBuilding.DoesGive(Building.GiveType.Incubation))
			{
				if (uIHandler.EggShopOpen)
				{
					uIHandler.UpdateEggShopValues(uIHandler.selectedEgg);
				}
				IncuStatsRelPosition = IncuStatsBasePosition;
				// Incubator stats sit lower on bigger buildings: the base y is divided by the
				// collider size magnitude, so a base of 100 on a collider of magnitude 2 gives 50.
				IncuStatsRelPosition.y = IncuStatsBasePosition.y / SelectedBuildingInScene.GetComponent<BoxCollider>().size.magnitude;
				QuickIncubatorStats.transform.localPosition = IncuStatsRelPosition;
				if (SelectedBuilding.IncEggID == -1)
				{
					QuickIncbuatorValue.text = "Empty";
				}
			}
			else
			{
				if ((uIHandler.EggShopOpen))
				{
					uIHandler.ToggleEggShop();
				}
			}
			ButtonsRelPosition = Vector3.zero;
			// Buttons sit 75 units per unit of collider height, clamped to 0..200. A height of 2
			// gives 150; a height of 4 gives 300, capped at 200. The result becomes the base that
			// Update zooms from.
			ButtonsRelPosition.y = SelectedBuildingInScene.GetComponent<BoxCollider>().size.y * 75;
			ButtonsRelPosition.y = Mathf.Clamp(ButtonsRelPosition.y, 0, 200);
			ButtonsBasePosition = ButtonsRelPosition;
			ButtonsRelPosition.y = Mathf.Clamp((ButtonsBasePosition.y * (1 / (MainCamera.orthographicSize / 8))), ButtonsBasePosition.y / 1.75f, ButtonsBasePosition.y);
			ButtonHolder.transform.localPosition = ButtonsRelPosition;

			if (SelectedBuilding.DoesGive(Building.GiveType.Incubation))
			{
				if (SelectedBuilding.IncEggID != -1)
				{
					if (chickenHandler.IncubatingEggs[SelectedBuilding.IncEggID].Hatched)
					{
						// With hatch animations skipped, the egg is tapped and the pop-up closed
						// at once. HideHatchedEggInfo needs hatched to be set by the time it runs.
						if (gameController.SkipHatchAnims)
						{
							SelectedBuildingInScene.TappedEgg();
							HideHatchedEggInfo();
							SelectedBuildingInScene.currentRenderer.material = gameController.OutlineMaterial;
							this.transform.localPosition = InfoPos;
							ShowingInfoRing = true;
						}
						else
						{
							this.transform.localPosition = offscreenVector;
							gameController.SwitchTargetCamera(true, SelectedBuildingInScene.transform);
							hatchButton.transform.localPosition = Vector3.zero;
							if ((UpgradeInterface.isOpen))
							{
								UpgradeInterface.HidePanel();
							}
							if ((uIHandler.EggShopOpen))
							{
								// Closes the shop by setting its state directly rather than
								// toggling it.
								uIHandler.ForceEggShopToState(false);
							}
						}  
					}
					else
					{
						SelectedBuildingInScene.currentRenderer.material = gameController.OutlineMaterial;
						this.transform.localPosition = InfoPos;
						ShowingInfoRing = true;
					}
				}
				else
				{
					SelectedBuildingInScene.currentRenderer.material = gameController.OutlineMaterial;
					this.transform.localPosition = InfoPos;
					ShowingInfoRing = true;
				}
			}
			else
			{
				SelectedBuildingInScene.currentRenderer.material = gameController.OutlineMaterial;
				this.transform.localPosition = InfoPos;
				ShowingInfoRing = true;
			}
		}
	}

	/// <summary>
	/// Each resource row is shown only when the building gives that resource. Space shows
	/// used/given; food, water and happiness show only the given amount. The stats block moves
	/// outward on bigger colliders: the base x times the collider size magnitude, e.g. 40 times 2.5
	/// = 100.
	/// </summary>
	public void AssignQuickInfo()
	{
		MostStatsRelPosition = MostStatsBasePosition;
		MostStatsRelPosition.x = MostStatsBasePosition.x * SelectedBuildingInScene.GetComponent<BoxCollider>().size.magnitude;
		MostStatsTransform.localPosition = MostStatsRelPosition;

		if (SelectedBuilding.DoesGive(Building.GiveType.Space))
		{
			QuickSpaceStats.SetActive(true);
			QuickSpaceValue.text = SelectedBuilding.UsedAmountOf(Building.GiveType.Space) + "/" + SelectedBuilding.GiveAmountOf(Building.GiveType.Space);
		}
		else
		{
			QuickSpaceStats.SetActive(false);
		}
		if (SelectedBuilding.DoesGive(Building.GiveType.Food))
		{
			QuickFoodStats.SetActive(true);
			QuickFoodValue.text = SelectedBuilding.GiveAmountOf(Building.GiveType.Food).ToString();
		}
		else
		{
			QuickFoodStats.SetActive(false);
		}
		if (SelectedBuilding.DoesGive(Building.GiveType.Water))
		{
			QuickWaterStats.SetActive(true);
			QuickWaterValue.text = SelectedBuilding.GiveAmountOf(Building.GiveType.Water).ToString();
		}
		else
		{
			QuickWaterStats.SetActive(false);
		}
		if (SelectedBuilding.DoesGive(Building.GiveType.Happiness))
		{
			QuickHappyStats.SetActive(true);
			QuickHappyValue.text = SelectedBuilding.GiveAmountOf(Building.GiveType.Happiness).ToString();
		}
		else
		{
			QuickHappyStats.SetActive(false);
		}
		if (SelectedBuilding.DoesGive(Building.GiveType.Incubation))
		{
			IncuStatsRelPosition = IncuStatsBasePosition;
			IncuStatsRelPosition.y = IncuStatsBasePosition.y / SelectedBuildingInScene.GetComponent<BoxCollider>().size.magnitude;
			QuickIncubatorStats.transform.localPosition = IncuStatsRelPosition;
			// An occupied incubator keeps its old label here; Update overwrites it with the
			// countdown each frame.
			if (SelectedBuilding.IncEggID == -1)
			{
				QuickIncbuatorValue.text = "Empty";
			}
		}
		else
		{
			QuickIncubatorStats.transform.localPosition = offscreenVector;
		}
	}

	/// <summary>
	/// Opens the pop-up, resets the wait timer and fires the Init animation, then writes the
	/// chicken's gains and costs, with a space cost of always 1. Keeps spawned so
	/// HideHatchedEggInfo can end its spawn state.
	/// </summary>
	public void ShowHatchedEggInfo(Chicken chicken, ChickenAI spawned)
	{
		showingHatchedInfo = true;
		hatchWaitTime = 0.0f;
		hatchInfoIO = false;
		hatchedEggStatHolder.SetActive(true);
		hatchedEggStatAnimator.SetTrigger(hatchInitHash);
		// Only an exact zero quality gets the zero colour; any other value gets the positive
		// colour.
		if (chicken.EggQuality == 0.0f)
		{
			hatchedEggQuality.color = hatchedEggZeroColor;
		}
		else
		{
			hatchedEggQuality.color = hatchedEggPositiveColor;
		}
		hatchedEggQuality.text = string.Format("+{0}", chicken.EggQuality);
		// Happiness picks its colour by sign. Negative values already carry their minus, so only
		// positive values get a + prefix.
		if ((chicken.HappinessAffector > 0))
		{
			hatchedEggHappiness.color = hatchedEggPositiveColor;
			hatchedEggHappiness.text = string.Format("+{0}", chicken.HappinessAffector);
		}
		else if ((chicken.HappinessAffector < 0))
		{
			hatchedEggHappiness.color = hatchedEggNegativeColor;
			hatchedEggHappiness.text = string.Format("{0}", chicken.HappinessAffector);
		}
		else
		{
			hatchedEggHappiness.color = hatchedEggZeroColor;
			hatchedEggHappiness.text = "+0";
		}
		hatchedEggWater.text = string.Format("-{0}", chicken.WaterNeeded);
		hatchedEggSpace.text = string.Format("-{0}", 1);
		hatchedEggFood.text = string.Format("-{0}", chicken.FoodNeeded);
		hatchedEggName.text = "Welcome " + chicken.Name + " to the farm!";
		hatchedEggRarity.text = "A " + chicken.Rarity + " Chook";
		hatched = spawned;
	}

	/// <summary>
	/// Returns to the main camera first and hides the whole ring only when hatch animations are on.
	/// It then ends the chicken's spawn state and tells the chicken handler that hatching is
	/// finished. hatched must not be null when this runs.
	/// </summary>
	public void HideHatchedEggInfo()
	{
		GameController.instance.SwitchTargetCamera(false, null);
		if (!gameController.SkipHatchAnims)
		{
			HideRing();
		}
		hatchInfoIO = false;
		hatchWaitTime = 0.0f;
		showingHatchedInfo = false;
		hatchedEggStatHolder.SetActive(false);
		hatched.EndSpawnState();
		hatched = null;
		chickenHandler.FinishedHatchingChicken();
	}

	/// <summary>
	/// A tap while the incubator still holds its egg taps the egg and restarts the wait. Once the
	/// incubator is empty, a tap closes the pop-up only after 1.5 seconds, timed by Update. A tap
	/// 1.0 seconds after hatching is ignored; a tap at 1.6 seconds closes it.
	/// </summary>
	public void TappedHatchButton()
	{
		if ((SelectedBuilding.IncEggID != -1))
		{
			SelectedBuildingInScene.TappedEgg();
			this.hatchWaitTime = 0.0f;
		}
		else
		{
			if ((showingHatchedInfo))
			{
				if ((hatchWaitTime >= 1.5f))
				{
					HideHatchedEggInfo();
				}
			}
		}
	}
}
