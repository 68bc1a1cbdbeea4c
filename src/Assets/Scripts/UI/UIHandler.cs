/*
 * Drives the farm game's screen UI: it writes cash, resource, happiness and farm statistics into
 * text fields, fills the building shop and egg shop panels, and opens or closes each menu panel
 * through the TransitionManager. Each panel has its own open flag. The Toggle methods flip their
 * own flag first and then call the Force...ToState(false) methods for the others, so a panel being
 * closed sees the new one as open and hands its transforms to the transition manager instead of
 * animating out alone. ShopPanelVariables holds CurrentShopPanel and sectionPanel, which
 * SwitchShopPanel moves between the default, category and item views. Update recolors requirement
 * labels every frame while a shop is open, and CreateShopUI and SortShopPanel build and order the
 * category buttons from GameController's base buildings.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIHandler : MonoBehaviour {
	/// <summary>
	/// Scene references read throughout: GameController supplies cash, resources, happiness and
	/// base buildings, ChickenHandler supplies chicken counts and base eggs, and
	/// ConstructionHandler is stopped, entered or exited whenever the shop opens, closes or changes
	/// panel.
	/// </summary>
	public ChickenHandler ChickenHandler;
	public GameController GameController;
	public ConstructionHandler ConstructionHandler;

	public TransitionManager transitionManager;
	public InfoRingHandler infoRing;
	public TutorialHandler tutorialHandler;
	public MissionsHandler missionsHandler;
	public ChickenMenu chickenMenu;
	
	//Main
	[Header("Main UI Values")]
	public TextMeshProUGUI CashUI;
	public TextMeshProUGUI IncomeUI;
	public TextMeshProUGUI FoodUI;
	public TextMeshProUGUI WaterUI;
	public TextMeshProUGUI SpaceUI;
	public TextMeshProUGUI ChickensUI;
	public RectTransform[] IncomeCharPositions;

	//Gauge
	//------------------
	public Image HappinessBar;
	public Image UnhappinessBar;
	public TextMeshProUGUI HappinessValue;

	//Shop UI
	//------------------
	public TextMeshProUGUI BoundsCostUI;
	/// <summary>
	/// Label tints used by Update and nowhere else: the met color when the current cash, space,
	/// food, water or happiness covers the selected item's or egg's need, the not-met color
	/// otherwise.
	/// </summary>
	public Color RequirementsMetColor;
	public Color RequirementsNotMetColor;

	//Animators
	public Animator MoreInfoUIAnimator;
	public Animator BottomStatsAnimator;
	public Transform[] EggShopTransforms;

	//Panels
	public GameObject FarmInfoObject;
	public GameObject ShopObject;
	public GameObject OptionsObject;
	public GameObject ChickenMenuObject;
	public GameObject MissionsMenuObject;
	public ChickenMenu ChickenMenuHandler;

	public Vector3 MoreInfoButtonPos;
	public Vector3 BottomStatsButtonPos;
	/// <summary>
	/// Set in Start to (200,0,0) and (0,-200,0); the toggle methods swap the open and close buttons
	/// between these spots and the inspector positions above.
	/// </summary>
	private Vector3 MoreInfoButtonOffscreen;
	private Vector3 BottomStatsButtonOffscreen;
	public Transform MoreInfoOpenButton;
	public Transform MoreInfoCloseButton;
	public Transform BottomStatsOpenButton;
	public Transform BottomStatsCloseButton;
	/// <summary>
	/// Hash of the "Open" animator parameter, computed once in Start so the SetBool calls in the
	/// toggle and reset methods avoid hashing the string every time.
	/// </summary>
	private int OpenHash;
	private string timeSpanString;

	//Shop panel
	public bool AnyPanelOpen;
	/// <summary>
	/// Open flags, one per panel. Toggle methods flip one flag and force the rest false, and the
	/// Force methods read the other flags to decide whether a closing panel animates out on its
	/// own. AnyPanelOpen is rewritten by each Toggle and Force call, so the last call in a sequence
	/// decides its value.
	/// </summary>
	public bool MoreInfoOpen;
	public bool ShopPanelOpen;
	public bool EggShopOpen;
	public bool FarmInfoPanelOpen;
	public bool BottomStatsOpen;
	public bool OptionsPanelOpen;
	public bool ChickenMenuOpen;
	public bool MissionsMenuOpen;
	/// <summary>
	/// Shared shop state: the default, category and item panels, CurrentShopPanel, sectionPanel
	/// (the last non-item panel shown) and selectedBuildingID, which Update uses to color the item
	/// cost.
	/// </summary>
	public ShopPanelVars ShopPanelVariables;

	//Farm Info Panel
	[Header("Farm Info Panel")]
	public TextMeshProUGUI FarmChickenAmountUI;
	public TextMeshProUGUI FarmHappinessUI;
	public TextMeshProUGUI FarmEggWorthUI;
	public TextMeshProUGUI FarmLevelUI;
	public TextMeshProUGUI FarmEggLaySpeedUI;
	public TextMeshProUGUI FarmNormalChickenUI;
	public TextMeshProUGUI FarmRareChickenUI;
	public TextMeshProUGUI FarmGoldenChickenUI;
	public TextMeshProUGUI FarmPlusHappUI;
	public TextMeshProUGUI FarmMinusHappUI;
	public TextMeshProUGUI FarmWeatherHappUI;
	public TextMeshProUGUI FarmEggWorthBuildingUI;
	public TextMeshProUGUI FarmEggWorthChickenUI;
	public TextMeshProUGUI FarmUpgradeQuesUI;

	//Egg Panel
	[Header("Egg Panel")]
	public TextMeshProUGUI NormalEggCostUI;
	public TextMeshProUGUI RareEggCostUI;
	public TextMeshProUGUI GoldenEggCostUI;
	[Space(5)]
	public EggShopButton NormalEggButton;
	public EggShopButton RareEggButton;
	public EggShopButton GoldenEggButton;

	[Space(5)]
	public Transform RareEggLockedTransform;
	public Transform GoldenEggLockedTransform;

	/// <summary>
	/// Egg whose details fill the egg info panel. SwitchEggPanel sets it, and Update reads its
	/// cost, food, water and happiness needs every frame while the egg shop is open.
	/// </summary>
	[HideInInspector]
	public Egg selectedEgg;

	[Header("Egg Info Panel")]
	public Image EggPanelImage;
	public TextMeshProUGUI EggPanelName;
	public TextMeshProUGUI EggPanelDescription;
	public TextMeshProUGUI EggPanelTime;
	public TextMeshProUGUI EggPanelCost;
	public TextMeshProUGUI EggPanelQualityHolder;
	public TextMeshProUGUI EggPanelFoodReqHolder;
	public TextMeshProUGUI EggPanelWaterReqHolder;
	public TextMeshProUGUI EggPanelHappReqHolder;
	public TextMeshProUGUI EggPanelSpaceReqHolder;
	public TextMeshProUGUI EggPanelHappinessHolder;
	public TextMeshProUGUI EggPanelQuality;
	public TextMeshProUGUI EggPanelFood;
	public TextMeshProUGUI EggPanelWater;
	public TextMeshProUGUI EggPanelGiveHappiness;
	public TextMeshProUGUI EggPanelReqHappiness;
	public TextMeshProUGUI EggPanelSpace;
	public EggShopButton EggPanelBuyButton;
	public string normalEggDescription;
	public string rareEggDescription;
	public string goldenEggDescription;

	/// <summary>
	/// Position the rare and golden lock overlays are moved to when unlocked. Vector3.zero puts an
	/// overlay back over its button.
	/// </summary>
	[Space(5)]
	public Vector3 EggLockOffScreen;
	/// <summary>
	/// Hatch time of the egg on show, built from its CalculatedHatchTime in seconds and formatted
	/// by FromTimeSpan.
	/// </summary>
	public TimeSpan EggPanelTimeSpan;

	//Name Panel
	[Header("Name Panel")]
	public TMP_InputField FarmNameInputField;

	//Incubator Panel
	[Header("Incubator Panel")]
	public TextMeshProUGUI IncubatorNameUI;
	public TextMeshProUGUI IncubatorLevelUI;
	public TextMeshProUGUI IncubatorLevelCostUI;
	public TextMeshProUGUI IncubatorSpeedUpgradeCostUI;
	public TextMeshProUGUI IncubatorEggUI;
	public TextMeshProUGUI IncubatorSpeedUI;
	public TextMeshProUGUI IncubatorHatchUI;
	
#region Default Functions
	/// <summary>
	/// Setting CurrentShopPanel to the default panel is required before any shop use, because
	/// Update, ToggleShop and SwitchShopPanel all read CurrentShopPanel.type.
	/// </summary>
	private void Start() {
		OpenHash = Animator.StringToHash("Open");
		MoreInfoButtonOffscreen = new Vector3(200, 0, 0);
		BottomStatsButtonOffscreen = new Vector3(0, -200, 0);
		ShopPanelVariables.CurrentShopPanel = ShopPanelVariables.defaultPanel;
	}

	/// <summary>
	/// Per-frame work that only runs while the building shop or the egg shop is open: back-button
	/// handling and requirement recoloring.
	/// </summary>
	private void Update() {
		//Handles back button on Android
		if (ShopPanelOpen) {
			// Back steps up one level at a time: from an item view it returns to the remembered
			// section panel, from a category it returns to the default panel, and on the default
			// panel it does nothing. Input is ignored during the tutorial.
			if (!tutorialHandler.InTutorial && Input.GetButtonDown("Cancel")) {
				if(ShopPanelVariables.CurrentShopPanel.type == ShopPanelVars.ShopPanelType.Item) {
					SwitchShopPanel(ShopPanelVariables.sectionPanel);
				} else if (ShopPanelVariables.CurrentShopPanel.type != ShopPanelVars.ShopPanelType.Default) {
					SwitchShopPanel(ShopPanelVariables.defaultPanel);
				}
			}
			//If required requirements aren't met "grey out" all the option
			if (ShopPanelVariables.CurrentShopPanel.type == ShopPanelVars.ShopPanelType.Item) {
				// Compares cash with the cost of the building last passed to UpdateItemPanel.
				// Example: 90 cash against a CurrCost of 100 gives the not-met color.
				if (GameController.CurrentCash >= GameController.BaseBuildings[ShopPanelVariables.selectedBuildingID].CurrCost) {
					ShopPanelVariables.ItemCostUI.color = RequirementsMetColor;
				} else {
					ShopPanelVariables.ItemCostUI.color = RequirementsNotMetColor;
				}
			}
		}
		// Each requirement row of the egg panel is recolored independently, so a player can see
		// exactly which need is missing.
		if (EggShopOpen) {
			if (GameController.CurrentCash >= selectedEgg.currentCost) {
				EggPanelCost.color = RequirementsMetColor;
			} else {
				EggPanelCost.color = RequirementsNotMetColor;
			}
			// At least one free space is needed for a new chicken. An AvaliableSpace of 0 turns
			// both the space label and its holder to the not-met color.
			if (GameController.AvaliableSpace >= 1) {
				EggPanelSpaceReqHolder.color = RequirementsMetColor;
				EggPanelSpace.color = RequirementsMetColor;
			} else {
				EggPanelSpaceReqHolder.color = RequirementsNotMetColor;
				EggPanelSpace.color = RequirementsNotMetColor;
			}
			if (GameController.CurrentFoodAvaliable >= selectedEgg.FoodNeeded) {
				EggPanelFoodReqHolder.color = RequirementsMetColor;
				EggPanelFood.color = RequirementsMetColor;
			} else {
				EggPanelFoodReqHolder.color = RequirementsNotMetColor;
				EggPanelFood.color = RequirementsNotMetColor;
			}
			if (GameController.CurrentWaterAvaliable >= selectedEgg.WaterNeeded) {
				EggPanelWaterReqHolder.color = RequirementsMetColor;
				EggPanelWater.color = RequirementsMetColor;
			} else {
				EggPanelWaterReqHolder.color = RequirementsNotMetColor;
				EggPanelWater.color = RequirementsNotMetColor;
			}
			// The happiness requirement is only recolored while its holder is active.
			// UpdateEggShopValues deactivates that holder each time it runs.
			if (EggPanelHappReqHolder.gameObject.activeSelf) {
				if (GameController.CurrentOverallHappiness >= selectedEgg.HappinessNeeded) {
					EggPanelHappReqHolder.color = RequirementsMetColor;
					EggPanelReqHappiness.color = RequirementsMetColor;
				} else {
					EggPanelHappReqHolder.color = RequirementsNotMetColor;
					EggPanelReqHappiness.color = RequirementsNotMetColor;
				}
			}
		}
	}
	#endregion

#region Main Ui Updates
	/// <summary>
	/// Writes the raw integer with no formatting. The string overload below is for text that has
	/// already been formatted.
	/// </summary>
	public void UpdateCashUI(int Cash) {
		CashUI.text = Cash.ToString();
	}

	/// <summary>
	/// Besides setting the text, this also calls UpdateIncomeUI with the controller's current
	/// income.
	/// </summary>
	public void UpdateCashUI(string Cash) {
		CashUI.text = Cash;
		UpdateIncomeUI(GameController.CurrentIncome);
	}
                                                                               //Deprecated due to character limit change for short/long notations
	public void UpdateIncomeUI(int Income) {
	}

	/// <summary>
	/// Calls UpdateCashUI(int) first and then UpdateIncomeUI, with the value passed in.
	/// </summary>
	public void UpdateCashAndIncomeUI(int Cash, int Income) {
		UpdateCashUI(Cash);
		UpdateIncomeUI(Income);
	}

	public void UpdateFoodUI(int Food) {
		FoodUI.text = Food.ToString();
	}

	public void UpdateWaterUI(int Water) {
		WaterUI.text = Water.ToString();
	}

	public void UpdateSpaceUI(int Space) {
		SpaceUI.text = Space.ToString();
	}

	public void UpdateChickensUI(int Chickens) {
		ChickensUI.text = Chickens.ToString();
	}

	/// <summary>
	/// Convenience wrapper that writes all four resource counters in one call, each as a plain
	/// integer string.
	/// </summary>
	public void UpdateAllResourceUI(int Food, int Water, int Space, int Chickens) {
		UpdateFoodUI(Food);
		UpdateWaterUI(Water);
		UpdateSpaceUI(Space);
		UpdateChickensUI(Chickens);
	}
	#endregion
	
#region Farm Info
	/// <summary>
	/// Rebuilds every text field of the farm info panel from current controller values.
	/// ToggleFarmInfo calls it just before the panel transitions in.
	/// </summary>
	public void UpdateFarmInfoStats() {
		FarmLevelUI.text = (String.Format("Level {0} Farm!", GameController.farmBoundsHandler.CurrentFarmLevel));
		FarmChickenAmountUI.text = (GameController.UsedSpace.ToString());
		FarmHappinessUI.text = (GameController.CurrentOverallHappiness.ToString());
		FarmEggWorthUI.text = (String.Format("${0}", GameController.EggWorth));
		FarmEggLaySpeedUI.text = (String.Format("{0}s", ChickenHandler.CurrentEggLaySpeed));

		FarmPlusHappUI.text = String.Format("+{0}", GameController.CurrentHappinessAdditive);
		FarmMinusHappUI.text = String.Format("-{0}", GameController.CurrentUnhappiness);
		// The weather buff gets an explicit sign only when it is positive. Example: 0 shows "0", 3
		// shows "+3", and -2 shows "-2" from the number's own sign.
		if (GameController.CurrentGlobalHappinessBuff == 0) {
			FarmWeatherHappUI.text = GameController.CurrentGlobalHappinessBuff.ToString();
		} else if (GameController.CurrentGlobalHappinessBuff > 0) {
			FarmWeatherHappUI.text = String.Format("+{0}", GameController.CurrentGlobalHappinessBuff);
		} else if (GameController.CurrentGlobalHappinessBuff < 0) {
			FarmWeatherHappUI.text = String.Format("{0}", GameController.CurrentGlobalHappinessBuff);
		}

		FarmNormalChickenUI.text = (ChickenHandler.ChickenAmountNormal.ToString());
		FarmRareChickenUI.text = (ChickenHandler.ChickenAmountRare.ToString());
		FarmGoldenChickenUI.text = (ChickenHandler.ChickenAmountGolden.ToString());

		// Totals the EggQuality given by every placed building, skipping entries whose ID is -1,
		// using GiveAmountOfFloat. The chicken loop below only counts chickens with isAssigned
		// set.
		var buildingQualityTotal = 0f;
		for (int i = 0; i < GameController.Buildings.Length; i++) {
			if (GameController.Buildings[i].ID != -1 && GameController.Buildings[i].DoesGive(Building.GiveType.EggQuality)) {
				buildingQualityTotal += GameController.Buildings[i].GiveAmountOfFloat(Building.GiveType.EggQuality);
			}
		}
		var chickenQualityTotal = 0f;
		for (int i = 0; i < ChickenHandler.Chickens.Length; i++) {
			if (ChickenHandler.Chickens[i].isAssigned) {
				chickenQualityTotal += ChickenHandler.Chickens[i].EggQuality;
			}
		}

		FarmEggWorthBuildingUI.text = "$" + (buildingQualityTotal); //Building one
		FarmEggWorthChickenUI.text = "$" + (chickenQualityTotal); //Chicken one

		// The upgrade offer is shown while the next level is 3 or lower, so levels 0 to 2 show the
		// next cost. Example: at level 2 it asks "Upgrade to a level 3 Farm?", and at level 3 it
		// shows the max-level text.
		if (FarmBoundsHandler.instance.CurrentFarmLevel + 1 <= 3) {
			BoundsCostUI.text = GameController.FormatNumber(FarmBoundsHandler.instance.CurrentLevelCost);
			FarmUpgradeQuesUI.text = string.Format("Upgrade to a level {0} Farm?", FarmBoundsHandler.instance.CurrentFarmLevel+1);
		} else {
			BoundsCostUI.text = "Hurray!";
			FarmUpgradeQuesUI.text = "Your farm is at max level!";
		}
	}
	#endregion
	
#region Stat Gauge
	/// <summary>
	/// Formats a span as "Ns", "Nm Ns" or "Nh Nm Ns". Hours come from (int)TotalHours, so days fold
	/// into hours. Examples: 45 s gives "45s", 125 s gives "2m 5s", 3725 s gives "1h 2m 5s", and
	/// 90000 s gives "25h 0m 0s".
	/// </summary>
	public string FromTimeSpan(TimeSpan span) {
		string formattedString = null;
		// Any span under one minute, negative spans included, takes this branch. The second
		// condition is the exact complement, so a string is assigned in every case.
		if (span.TotalMinutes < 1) {
			formattedString = (String.Format("{0}s", span.Seconds));
		} else if(span.TotalMinutes >= 1) {
			if (span.TotalHours >= 1) {
				formattedString = (String.Format("{0}h {1}m {2}s", (int)span.TotalHours, span.Minutes, span.Seconds));
			} else {
				formattedString = (String.Format("{0}m {1}s", span.Minutes, span.Seconds));
			}
		}
		return formattedString;
	}

	/// <summary>
	/// Same formatting as FromTimeSpan. The incoming string is only overwritten and returned, so
	/// callers must use the return value.
	/// </summary>
	public string FromTimeSpanCachedString(TimeSpan span, string cachedString) {
		if(span.TotalMinutes < 1) {
			cachedString = (String.Format("{0}s", span.Seconds));
		} else if (span.TotalMinutes >= 1){
			if (span.TotalHours >= 1) {
				cachedString = (String.Format("{0}h {1}m {2}s", (int)span.TotalHours, span.Minutes, span.Seconds));
			} else {
				cachedString = (String.Format("{0}m {1}s", span.Minutes, span.Seconds));
			}
		}
		return cachedString;
	}
			
	/// <summary>
	/// Sets the happiness bar fill and the shared value label. Only a positive overall happiness
	/// gets a "+" and the happiness bar color. Zero or below uses the unhappiness bar color, so 0
	/// shows "0" in that color.
	/// </summary>
	public void UpdateHappinessUI(float barFillAmount) {
		HappinessBar.fillAmount = barFillAmount;
		if (GameController.CurrentOverallHappiness > 0) {
			HappinessValue.color = HappinessBar.color;
			HappinessValue.text = String.Format("+{0}", GameController.CurrentOverallHappiness);
		} else {
			HappinessValue.color = UnhappinessBar.color;
			HappinessValue.text = GameController.CurrentOverallHappiness.ToString();
		}
	}

	/// <summary>
	/// Fills the unhappiness bar and refreshes the same shared label with the same rule as
	/// UpdateHappinessUI, so either call leaves the label consistent.
	/// </summary>
	public void UpdateUnhappinessUI(float barFillAmount) {
		UnhappinessBar.fillAmount = barFillAmount;
		if (GameController.CurrentOverallHappiness > 0) {
			HappinessValue.color = HappinessBar.color;
			HappinessValue.text = String.Format("+{0}", GameController.CurrentOverallHappiness);
		} else {
			HappinessValue.color = UnhappinessBar.color;
			HappinessValue.text = GameController.CurrentOverallHappiness.ToString();
		}
	}
	#endregion

#region Building Panel
	/// <summary>
	/// Cost goes through GameController.FormatNumber, the same formatter used for the shop button
	/// costs, so both places show the same notation.
	/// </summary>
	public void UpdateItemCost(int Cost) {
		ShopPanelVariables.ItemCostUI.text = GameController.FormatNumber(Cost);
	}

	public void UpdateItemName(string name) {
		ShopPanelVariables.ItemNameUI.text = name;
	}

	public void UpdateItemDesc(string desc) {
		ShopPanelVariables.ItemDescUI.text = desc;
	}

	/// <summary>
	/// Shows the food, water and space holders for each flag that is set, all with the same amount.
	/// Any holder whose flag is false is hidden.
	/// </summary>
	public void UpdateItemGives(bool givesFood, bool givesWater, bool givesSpace, int amount) {
		if (givesFood) {
			ShopPanelVariables.ItemGiveFoodHolderUI.gameObject.SetActive(true);
			ShopPanelVariables.ItemGiveFoodAmountUI.text = amount.ToString();
		} else {
			ShopPanelVariables.ItemGiveFoodHolderUI.gameObject.SetActive(false);
		}

		if (givesWater) {
			ShopPanelVariables.ItemGiveWaterHolderUI.gameObject.SetActive(true);
			ShopPanelVariables.ItemGiveWaterAmountUI.text = amount.ToString();
		} else {
			ShopPanelVariables.ItemGiveWaterHolderUI.gameObject.SetActive(false);
		}
		if (givesSpace) {
			ShopPanelVariables.ItemGiveSpaceHolderUI.gameObject.SetActive(true);
			ShopPanelVariables.ItemGiveSpaceAmountUI.text = amount.ToString();
		} else {
			ShopPanelVariables.ItemGiveSpaceHolderUI.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides all seven give holders first so only the types present in the array show. If a type
	/// appears twice, the later entry's amount overwrites the text. An empty array leaves every
	/// holder hidden.
	/// </summary>
	public void UpdateItemGives(GiveClass[] gives) {
		//Default them all to off
		ShopPanelVariables.ItemGiveFoodHolderUI.gameObject.SetActive(false);
		ShopPanelVariables.ItemGiveWaterHolderUI.gameObject.SetActive(false);
		ShopPanelVariables.ItemGiveSpaceHolderUI.gameObject.SetActive(false);
		ShopPanelVariables.ItemGiveHappyHolderUI.gameObject.SetActive(false);
		ShopPanelVariables.ItemGiveIncubationHolderUI.gameObject.SetActive(false);
		ShopPanelVariables.ItemGiveEggQualityHolderUI.gameObject.SetActive(false);
		ShopPanelVariables.ItemGiveEggStorageHolderUI.gameObject.SetActive(false);
		for (int i = 0; i < gives.Length; i++) {
			if (gives[i].Type == Building.GiveType.Food) {
				ShopPanelVariables.ItemGiveFoodHolderUI.gameObject.SetActive(true);
				ShopPanelVariables.ItemGiveFoodAmountUI.text = gives[i].GiveAmount.ToString();
			}
			if (gives[i].Type == Building.GiveType.Water) {
				ShopPanelVariables.ItemGiveWaterHolderUI.gameObject.SetActive(true);
				ShopPanelVariables.ItemGiveWaterAmountUI.text = gives[i].GiveAmount.ToString();
			}
			if (gives[i].Type == Building.GiveType.Space) {
				ShopPanelVariables.ItemGiveSpaceHolderUI.gameObject.SetActive(true);
				ShopPanelVariables.ItemGiveSpaceAmountUI.text = gives[i].GiveAmount.ToString();
			}
			if (gives[i].Type == Building.GiveType.Happiness) {
				ShopPanelVariables.ItemGiveHappyHolderUI.gameObject.SetActive(true);
				ShopPanelVariables.ItemGiveHappyAmountUI.text = gives[i].GiveAmount.ToString();
			}
			// Incubation only switches on its holder; no amount is written for it.
			if (gives[i].Type == Building.GiveType.Incubation) {
				ShopPanelVariables.ItemGiveIncubationHolderUI.gameObject.SetActive(true);
			}
			if (gives[i].Type == Building.GiveType.EggQuality) {
				ShopPanelVariables.ItemGiveEggQualityHolderUI.gameObject.SetActive(true);
				ShopPanelVariables.ItemGiveEggQualityAmountUI.text = gives[i].GiveAmount.ToString();
			}
			// Egg storage uses FormatNumberNoCash, unlike the other gives, which print the raw
			// GiveAmount.
			if (gives[i].Type == Building.GiveType.EggStorage) {
				ShopPanelVariables.ItemGiveEggStorageHolderUI.gameObject.SetActive(true);
				ShopPanelVariables.ItemGiveEggStorageAmountUI.text = GameController.FormatNumberNoCash(gives[i].GiveAmount);
			}
		}
	}
	/// <summary>
	/// Hands the building to the item panel's buy button when that button is assigned. Without one
	/// the call does nothing.
	/// </summary>
	public void UpdateItemBuyButton(Building building) {
		if (ShopPanelVariables.ItemBuyButton) {
			ShopPanelVariables.ItemBuyButton.buildingToBuy = building;
		}
	}

	/// <summary>
	/// Stores the ID first because Update colors the item cost from selectedBuildingID every frame.
	/// Then it copies the base building's cost, name, description and gives into the item panel.
	/// </summary>
	public void UpdateItemPanel(int buildingID) {
		ShopPanelVariables.selectedBuildingID = buildingID;
		var item = GameController.BaseBuildings[buildingID];
		
		UpdateItemBuyButton(item);

		UpdateItemCost(item.CurrCost);
		UpdateItemName(item.Name);
		UpdateItemDesc(item.Description);
		UpdateItemGives(item.Gives);
	}
	#endregion

#region Eggs
	/// <summary>
	/// Writes each base egg's currentCost into the three egg shop buttons. It does not recalculate
	/// the costs, so they reflect the last CalculateCurrentCost call.
	/// </summary>
	public void UpdateEggCost() {
		NormalEggCostUI.text = GameController.FormatNumber(ChickenHandler.BaseEggNormal.currentCost);
		RareEggCostUI.text = GameController.FormatNumber(ChickenHandler.BaseEggRare.currentCost);
		GoldenEggCostUI.text = GameController.FormatNumber(ChickenHandler.BaseEggGolden.currentCost);
	}
	#endregion

#region Sorting and Unlocking Buttons
	/// <summary>
	/// Refreshes the cost text on every category button from its base building, looked up through
	/// buildingToBuyID. Null entries in the lists are skipped.
	/// </summary>
	public void UpdateShopPanelButtonCosts() {
		for (int i = 0; i < ShopPanelVariables.farmPanel.items.Count; i++) {
			if (ShopPanelVariables.farmPanel.items[i] != null) {
				ShopPanelVariables.farmPanel.items[i].buildingCost.text = GameController.FormatNumber(GameController.GrabBaseBuilding(ShopPanelVariables.farmPanel.items[i].buildingToBuyID).CurrCost);
			}
		}
		for (int i = 0; i < ShopPanelVariables.funPanel.items.Count; i++) {
			if (ShopPanelVariables.funPanel.items[i] != null) {
				ShopPanelVariables.funPanel.items[i].buildingCost.text = GameController.FormatNumber(GameController.GrabBaseBuilding(ShopPanelVariables.funPanel.items[i].buildingToBuyID).CurrCost);
			}
		}
		for (int i = 0; i < ShopPanelVariables.waterPanel.items.Count; i++) {
			if (ShopPanelVariables.waterPanel.items[i] != null) {
				ShopPanelVariables.waterPanel.items[i].buildingCost.text = GameController.FormatNumber(GameController.GrabBaseBuilding(ShopPanelVariables.waterPanel.items[i].buildingToBuyID).CurrCost);
			}
		}
		for (int i = 0; i < ShopPanelVariables.landPanel.items.Count; i++) {
			if (ShopPanelVariables.landPanel.items[i] != null) {
				ShopPanelVariables.landPanel.items[i].buildingCost.text = GameController.FormatNumber(GameController.GrabBaseBuilding(ShopPanelVariables.landPanel.items[i].buildingToBuyID).CurrCost);
			}
		}
	}

	/// <summary>
	/// Forwards the scene building's thisBuilding to the Building overload.
	/// </summary>
	public void UpdateIncubatorPanel(BuildingInScene toValues) {
		UpdateIncubatorPanel(toValues.thisBuilding);
	}

	/// <summary>
	/// The speed upgrade cost and multiplier are always shown. The level and level cost are shown
	/// only while CurrLevel is below MaxLevel; otherwise the fields read "MAX" and "-----".
	/// </summary>
	public void UpdateIncubatorPanel(Building buildingValues) {
		IncubatorNameUI.text = "Incubator " + buildingValues.ID.ToString();
		IncubatorSpeedUpgradeCostUI.text = GameController.FormatNumber(buildingValues.Multiplier.MultiCurrCost);
		IncubatorSpeedUI.text = buildingValues.Multiplier.Multi.ToString() + "x";
		if (buildingValues.CurrLevel < buildingValues.MaxLevel) {
			IncubatorLevelUI.text = buildingValues.CurrLevel.ToString();
			IncubatorLevelCostUI.text = GameController.FormatNumber(buildingValues.LevelCurrCost);
		} else {
			IncubatorLevelUI.text = "MAX";
			IncubatorLevelCostUI.text = "-----";
		}
	}

	/// <summary>
	/// Fills the egg info panel for one egg. Its hatch time and cost are recalculated against the
	/// incubator selected in the info ring, so it returns at once when no building is selected.
	/// </summary>
	public void UpdateEggShopValues(Egg toEgg) {
		if(infoRing.SelectedBuildingInScene == null) {
			return;
		}
		EggPanelQualityHolder.gameObject.SetActive(false);
		EggPanelHappReqHolder.gameObject.SetActive(false);
		EggPanelBuyButton.EggRarity = toEgg.EggRarity;
		EggPanelName.text = toEgg.EggRarity.ToString() + " Egg";
		// Hatch time scales with the owned count of that rarity and the incubator's multiplier.
		// Cost uses the owned count plus the eggs of that rarity already incubating, together with
		// the total including eggs, so a queued egg raises the next price just as a hatched
		// chicken does.
		switch (toEgg.EggRarity) {
			case Chicken.ChickenRarity.Normal:
				EggPanelDescription.text = normalEggDescription;
				toEgg.CalculateHatchTime(ChickenHandler.ChickenAmountNormal, infoRing.SelectedBuilding.Multiplier.Multi);
				EggPanelImage.color = NormalEggButton.ButtonColor;
				toEgg.CalculateCurrentCost(ChickenHandler.ChickenAmountNormal + ChickenHandler.currentIncubatingNormalEggs, ChickenHandler.ChickenAmountTotalWithEggs);
				EggPanelFood.text = toEgg.FoodNeeded.ToString();
				EggPanelWater.text = toEgg.WaterNeeded.ToString();
				EggPanelHappinessHolder.gameObject.SetActive(false);
				EggPanelGiveHappiness.text = "-1";
				break;
			case Chicken.ChickenRarity.Rare:
				EggPanelDescription.text = rareEggDescription;
				toEgg.CalculateHatchTime(ChickenHandler.ChickenAmountRare, infoRing.SelectedBuilding.Multiplier.Multi);
				EggPanelImage.color = RareEggButton.ButtonColor;
				toEgg.CalculateCurrentCost(ChickenHandler.ChickenAmountRare + ChickenHandler.currentIncubatingRareEggs, ChickenHandler.ChickenAmountTotalWithEggs);
				// Rare eggs show fixed range texts for food, water, quality and happiness instead
				// of the egg's own values. Normal eggs hide the happiness row, and golden eggs
				// show their exact values.
				EggPanelFood.text = "1 to 3";
				EggPanelWater.text = "1 to 3";
				EggPanelQualityHolder.gameObject.SetActive(true);
				EggPanelQuality.text = "+0.4 to +0.6";
				EggPanelHappinessHolder.gameObject.SetActive(true);
				EggPanelGiveHappiness.text = "-1 to +1";
				break;
			case Chicken.ChickenRarity.Golden:
				EggPanelDescription.text = goldenEggDescription;
				toEgg.CalculateHatchTime(ChickenHandler.ChickenAmountGolden, infoRing.SelectedBuilding.Multiplier.Multi);
				EggPanelImage.color = GoldenEggButton.ButtonColor;
				toEgg.CalculateCurrentCost(ChickenHandler.ChickenAmountGolden + ChickenHandler.currentIncubatingGoldenEggs, ChickenHandler.ChickenAmountTotalWithEggs);
				EggPanelQualityHolder.gameObject.SetActive(true);
				EggPanelQuality.text = String.Format("+{0}", toEgg.EggQuality);
				EggPanelHappinessHolder.gameObject.SetActive(true);
				EggPanelGiveHappiness.text = String.Format("{0}", toEgg.HappinessAffector);
				EggPanelFood.text = toEgg.FoodNeeded.ToString();
				EggPanelWater.text = toEgg.WaterNeeded.ToString();
				break;
			default:
				break;
		}
		// Read after the switch because CalculateCurrentCost and CalculateHatchTime above must
		// update currentCost and CalculatedHatchTime first. A rarity outside the three cases keeps
		// whatever those fields already held.
		EggPanelCost.text = GameController.FormatNumber(toEgg.currentCost);
		EggPanelTimeSpan = System.TimeSpan.FromSeconds(toEgg.CalculatedHatchTime);
		EggPanelTime.text = FromTimeSpan(EggPanelTimeSpan) + " to hatch";
	}

	/// <summary>
	/// Sets lock or unlock on every button of all four category panels from the Unlocked flag of
	/// its base building. Unlike the cost refresh, there is no null check here.
	/// </summary>
	public void UpdateAllShopItemUnlockStates() {
		for (int i = 0; i < ShopPanelVariables.farmPanel.items.Count; i++) {
			if (GameController.BaseBuildings[ShopPanelVariables.farmPanel.items[i].buildingToBuyID].Unlocked) {
				ShopPanelVariables.farmPanel.items[i].UnlockButton();
			} else {
				ShopPanelVariables.farmPanel.items[i].LockButton();
			}
		}
		for (int i = 0; i < ShopPanelVariables.funPanel.items.Count; i++) {
			if (GameController.BaseBuildings[ShopPanelVariables.funPanel.items[i].buildingToBuyID].Unlocked) {
				ShopPanelVariables.funPanel.items[i].UnlockButton();
			} else {
				ShopPanelVariables.funPanel.items[i].LockButton();
			}
		}
		for (int i = 0; i < ShopPanelVariables.waterPanel.items.Count; i++) {
			if (GameController.BaseBuildings[ShopPanelVariables.waterPanel.items[i].buildingToBuyID].Unlocked) {
				ShopPanelVariables.waterPanel.items[i].UnlockButton();
			} else {
				ShopPanelVariables.waterPanel.items[i].LockButton();
			}
		}
		for (int i = 0; i < ShopPanelVariables.landPanel.items.Count; i++) {
			if (GameController.BaseBuildings[ShopPanelVariables.landPanel.items[i].buildingToBuyID].Unlocked) {
				ShopPanelVariables.landPanel.items[i].UnlockButton();
			} else {
				ShopPanelVariables.landPanel.items[i].LockButton();
			}
		}
	}

	/// <summary>
	/// Unlocks only the first button in the building's category panel whose ID matches, then
	/// returns. A building with no button in that panel changes nothing.
	/// </summary>
	public void UpdateShopItemUnlockState(Building building) {
		switch (building.Category) {
			case Building.BCategory.Farm:
				for (int i = 0; i < ShopPanelVariables.farmPanel.items.Count; i++) {
					if(ShopPanelVariables.farmPanel.items[i].buildingToBuyID == building.ID) {
						ShopPanelVariables.farmPanel.items[i].UnlockButton();
						return;
					}
				}
				break;
			case Building.BCategory.Fun:
				for (int i = 0; i < ShopPanelVariables.funPanel.items.Count; i++) {
					if (ShopPanelVariables.funPanel.items[i].buildingToBuyID == building.ID) {
						ShopPanelVariables.funPanel.items[i].UnlockButton();
						return;
					}
				}
				break;
			case Building.BCategory.Water:
				for (int i = 0; i < ShopPanelVariables.waterPanel.items.Count; i++) {
					if (ShopPanelVariables.waterPanel.items[i].buildingToBuyID == building.ID) {
						ShopPanelVariables.waterPanel.items[i].UnlockButton();
						return;
					}
				}
				break;
			case Building.BCategory.Land:
				for (int i = 0; i < ShopPanelVariables.landPanel.items.Count; i++) {
					if (ShopPanelVariables.landPanel.items[i].buildingToBuyID == building.ID) {
						ShopPanelVariables.landPanel.items[i].UnlockButton();
						return;
					}
				}
				break;
			default:
				break;
		}
	}

	#endregion
	
#region Transition Toggles
	/// <summary>
	/// Runs when a transition ends. With the shop open, it records the current panel's item
	/// transforms as the previous lerp set and parks every category image not on show at y = -1000.
	/// With the shop closed, it deactivates the shop object together with the farm info or options
	/// object, depending on which of those flags is false.
	/// </summary>
	public void TransitionFinished() {
		if (ShopPanelOpen) {
			// Saved so the next transition can move these items out.
			transitionManager.PrevLerpTransforms = ShopPanelVariables.CurrentShopPanel.itemTransforms.ToArray();
			// The default panel parks all four category images, a category panel parks the other
			// three, and the item view parks none, leaving its section panel where it is.
			var offScreen = new Vector3(0,-1000,0);
			switch (ShopPanelVariables.CurrentShopPanel.type) {
				case ShopPanelVars.ShopPanelType.Default:
					ShopPanelVariables.farmPanel.image.transform.localPosition = offScreen;
					ShopPanelVariables.funPanel.image.transform.localPosition = offScreen;
					ShopPanelVariables.waterPanel.image.transform.localPosition = offScreen;
					ShopPanelVariables.landPanel.image.transform.localPosition = offScreen;
					break;
				case ShopPanelVars.ShopPanelType.Farm:
					ShopPanelVariables.funPanel.image.transform.localPosition = offScreen;
					ShopPanelVariables.waterPanel.image.transform.localPosition = offScreen;
					ShopPanelVariables.landPanel.image.transform.localPosition = offScreen;
					break;
				case ShopPanelVars.ShopPanelType.Fun:
					ShopPanelVariables.farmPanel.image.transform.localPosition = offScreen;
					ShopPanelVariables.waterPanel.image.transform.localPosition = offScreen;
					ShopPanelVariables.landPanel.image.transform.localPosition = offScreen;
					break;
				case ShopPanelVars.ShopPanelType.Water:
					ShopPanelVariables.funPanel.image.transform.localPosition = offScreen;
					ShopPanelVariables.farmPanel.image.transform.localPosition = offScreen;
					ShopPanelVariables.landPanel.image.transform.localPosition = offScreen;
					break;
				case ShopPanelVars.ShopPanelType.Land:
					ShopPanelVariables.farmPanel.image.transform.localPosition = offScreen;
					ShopPanelVariables.funPanel.image.transform.localPosition = offScreen;
					ShopPanelVariables.waterPanel.image.transform.localPosition = offScreen;
					break;
				case ShopPanelVars.ShopPanelType.Item:
					break;
				default:
					break;
			}
		} else if (!FarmInfoPanelOpen) {
			// The first false flag decides: with farm info closed, the shop and farm info objects
			// are disabled. Otherwise, with options closed, the shop and options are disabled.
			// Otherwise only the shop is disabled.
			ShopObject.SetActive(false);
			FarmInfoObject.SetActive(false);
		} else if (!OptionsPanelOpen) {
			ShopObject.SetActive(false);
			OptionsObject.SetActive(false);
		} else {
			ShopObject.SetActive(false);
		}
	}

	/// <summary>
	/// Opens or closes the building shop. It is ignored while the target camera is in use or a
	/// chicken is being rehomed.
	/// </summary>
	public void ToggleShop() {
		if (GameController.usingTargetCam) { //If TargetCam active ignore
			return;
		}
		if (ChickenMenuHandler.RehomingChicken) {
			return;
		}
		// The flag flips before the other panels are forced shut, so their Force methods see the
		// shop as open and hand their transforms to the transition manager instead of animating
		// out alone.
		ShopPanelOpen = !ShopPanelOpen;
		ForceEggShopToState(false);
		ForceFarmInfoToState(false);
		ForceOptionsToState(false);
		ForceChickenMenuToState(false);
		ForceMissionsMenuToState(false);
		AudioManager.instance.PlayUISound(AudioManager.UISound.Confirm);
		// Any construction in progress is cancelled on every toggle. A build started from the shop
		// uses StopBuilding(true), and an edit of a placed building uses StopBuildingEdit.
		if (ConstructionHandler.IsConstructing) {
			if (ConstructionHandler.FromShop) {
				ConstructionHandler.StopBuilding(true);
			} else {
				ConstructionHandler.StopBuildingEdit();
			}
		}
		//Check if there are any other panels left in custom scroll list mode and remove
		if (ShopPanelVariables.CurrentShopPanel.type != ShopPanelVars.ShopPanelType.Farm) {
			// Vertical scrolling is turned off on every category panel except the one currently
			// shown. SwitchShopPanelFromEnum turns it on for the panel it selects.
			ShopPanelVariables.farmPanel.contentScroller.vertical = false;
		}
		if (ShopPanelVariables.CurrentShopPanel.type != ShopPanelVars.ShopPanelType.Fun) {
			ShopPanelVariables.funPanel.contentScroller.vertical = false;
		}
		if (ShopPanelVariables.CurrentShopPanel.type != ShopPanelVars.ShopPanelType.Water) {
			ShopPanelVariables.waterPanel.contentScroller.vertical = false;
		}
		if (ShopPanelVariables.CurrentShopPanel.type != ShopPanelVars.ShopPanelType.Land) {
			ShopPanelVariables.landPanel.contentScroller.vertical = false;
		}

		// Set after the Force calls, which each write AnyPanelOpen = false, so the final value
		// matches the shop's new state.
		AnyPanelOpen = ShopPanelOpen;
		if (ShopPanelOpen) {
			ConstructionHandler.EnterConstructionMode();
			if(ShopObject.activeSelf == false) {
				ShopObject.SetActive(true);
			}
			// The item view transitions its section panel's items plus its own first transform, so
			// the category list and the chosen item move together. The close button and title are
			// added to every shop transition.
			if(ShopPanelVariables.CurrentShopPanel.type == ShopPanelVars.ShopPanelType.Item) {
				transitionManager.BeginTransition(ShopPanelVariables.sectionPanel.itemTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.In, true, true);
				transitionManager.AddItemToTransformLerps(ShopPanelVariables.CurrentShopPanel.itemTransforms[0]); //Add starting item too
				transitionManager.AddItemToTransformLerps(ShopPanelVariables.ShopCloseButtonTransform);
				transitionManager.AddItemToTransformLerps(ShopPanelVariables.ShopTitleTransform);
				ShopPanelVariables.sectionPanel.contentScroller.vertical = true;
			} else {
				transitionManager.BeginTransition(ShopPanelVariables.CurrentShopPanel.itemTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.In, true, true);
				transitionManager.AddItemToTransformLerps(ShopPanelVariables.ShopCloseButtonTransform);
				transitionManager.AddItemToTransformLerps(ShopPanelVariables.ShopTitleTransform);
			}
		} else {
			// Closing leaves construction mode and mirrors the opening transitions with Out, also
			// turning off the section panel's scrolling when closing from the item view.
			ConstructionHandler.ExitConstructionMode();
			if (ShopPanelVariables.CurrentShopPanel.type == ShopPanelVars.ShopPanelType.Item) {
				transitionManager.BeginTransition(ShopPanelVariables.sectionPanel.itemTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, true, true);
				transitionManager.AddItemToTransformLerps(ShopPanelVariables.CurrentShopPanel.itemTransforms[0]); //Add starting item too
				transitionManager.AddItemToTransformLerps(ShopPanelVariables.ShopCloseButtonTransform);
				transitionManager.AddItemToTransformLerps(ShopPanelVariables.ShopTitleTransform);
				ShopPanelVariables.sectionPanel.contentScroller.vertical = false;
			} else {
				transitionManager.BeginTransition(ShopPanelVariables.CurrentShopPanel.itemTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, true, true);
				transitionManager.AddItemToTransformLerps(ShopPanelVariables.ShopCloseButtonTransform);
				transitionManager.AddItemToTransformLerps(ShopPanelVariables.ShopTitleTransform);
			}
		}
		// The info ring is hidden on every toggle, whether opening or closing.
		infoRing.HideRing();
	}

	/// <summary>
	/// Used by the other panels' toggles to shut the shop. Unlike the other Force methods, it does
	/// not return early when the state already matches, so ExitConstructionMode runs on every call
	/// with false.
	/// </summary>
	public void ForceShopToState(bool open) {
		if (GameController.usingTargetCam) { //If TargetCam active ignore
			return;
		}
		// Both flags take the requested value first. A true request then starts an Out transition
		// for the current panel with the title and sets ShopPanelOpen back to false.
		ShopPanelOpen = open;
		AnyPanelOpen = open;
		if (!ShopPanelOpen) {
			ConstructionHandler.ExitConstructionMode();
		}
		if (ShopPanelOpen) {
			transitionManager.BeginTransition(ShopPanelVariables.CurrentShopPanel.itemTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, false, true, ShopPanelVariables.ShopTitleTransform);
			ShopPanelOpen = false;
		}
	}

	/// <summary>
	/// Switches the shop to the panel for an enum value. Returning to the default panel also
	/// cancels any construction in progress. Category panels get vertical scrolling, and the item
	/// case enables scrolling on sectionPanel rather than on the item panel.
	/// </summary>
	public void SwitchShopPanelFromEnum(ShopPanelVars.ShopPanelType type) {
		switch (type) {
			case ShopPanelVars.ShopPanelType.Default:
				SwitchShopPanel(ShopPanelVariables.defaultPanel);
				if (ConstructionHandler.IsConstructing) {
					ConstructionHandler.StopBuilding(true);
				}
				break;
			case ShopPanelVars.ShopPanelType.Farm:
				SwitchShopPanel(ShopPanelVariables.farmPanel);
				ShopPanelVariables.farmPanel.contentScroller.vertical = true;
				break;
			case ShopPanelVars.ShopPanelType.Fun:
				SwitchShopPanel(ShopPanelVariables.funPanel);
				ShopPanelVariables.funPanel.contentScroller.vertical = true;
				break;
			case ShopPanelVars.ShopPanelType.Water:
				SwitchShopPanel(ShopPanelVariables.waterPanel);
				ShopPanelVariables.waterPanel.contentScroller.vertical = true;
				break;
			case ShopPanelVars.ShopPanelType.Land:
				SwitchShopPanel(ShopPanelVariables.landPanel);
				ShopPanelVariables.landPanel.contentScroller.vertical = true;
				break;
			case ShopPanelVars.ShopPanelType.Item: //Might be useless but lets keep it just in case
				SwitchShopPanel(ShopPanelVariables.itemPanel);
				ShopPanelVariables.sectionPanel.contentScroller.vertical = true;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Same mapping as the overload above, but the item case passes the building ID on so the item
	/// panel is filled. The default case here does not stop construction itself.
	/// </summary>
	public void SwitchShopPanelFromEnum(ShopPanelVars.ShopPanelType type, int buildingID) {
		switch (type) {
			case ShopPanelVars.ShopPanelType.Default:
				SwitchShopPanel(ShopPanelVariables.defaultPanel);
				break;
			case ShopPanelVars.ShopPanelType.Farm:
				SwitchShopPanel(ShopPanelVariables.farmPanel);
				ShopPanelVariables.farmPanel.contentScroller.vertical = true;
				break;
			case ShopPanelVars.ShopPanelType.Fun:
				SwitchShopPanel(ShopPanelVariables.funPanel);
				ShopPanelVariables.funPanel.contentScroller.vertical = true;
				break;
			case ShopPanelVars.ShopPanelType.Water:
				SwitchShopPanel(ShopPanelVariables.waterPanel);
				ShopPanelVariables.waterPanel.contentScroller.vertical = true;
				break;
			case ShopPanelVars.ShopPanelType.Item:
				SwitchShopPanel(ShopPanelVariables.itemPanel, buildingID);
				ShopPanelVariables.sectionPanel.contentScroller.vertical = true;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Core shop navigation: it sets transitions for the old and new views and then sets
	/// CurrentShopPanel. For any target except the item view, it also updates the header text and
	/// makes the target the new sectionPanel, which the back button and item transitions use later.
	/// </summary>
	public void SwitchShopPanel(ShopPanelVars.ShopPanel toPanel) {
		// Leaving the item view moves its items out, except when going to the default panel, which
		// is handled below. The section panel's items become the previous lerp set so they
		// transition out with the change.
		if (ShopPanelVariables.CurrentShopPanel.type == ShopPanelVars.ShopPanelType.Item) {
			if(toPanel.type != ShopPanelVars.ShopPanelType.Default) {
				transitionManager.BeginTransition(ShopPanelVariables.CurrentShopPanel.itemTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, false, false);
			}
			transitionManager.PrevLerpTransforms = ShopPanelVariables.sectionPanel.itemTransforms.ToArray();
		}
		// Item to default returns early, so CurrentShopPanel changes while sectionPanel and the
		// header text keep their old values.
		if (toPanel.type == ShopPanelVars.ShopPanelType.Default) {
			if (ShopPanelVariables.CurrentShopPanel.type == ShopPanelVars.ShopPanelType.Item) { //From Item disPanel to Default disPanel
				transitionManager.AddItemToPrevLerps(ShopPanelVariables.CurrentShopPanel.itemTransforms[0]);//Add starting item too
				transitionManager.BeginTransition(toPanel.itemTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.In, true, true);
				ShopPanelVariables.CurrentShopPanel = toPanel;
				return;
			}
		} else {
			// A category panel's image is placed on screen before its items transition in. The
			// item view has no image to place.
			if (toPanel.type != ShopPanelVars.ShopPanelType.Item) {
				toPanel.image.transform.localPosition = toPanel.onScreenPosition;
			}
		}
		
		// The item view transitions in with both flags false, while category and default panels
		// use true, true like the other openings.
		if (toPanel.type == ShopPanelVars.ShopPanelType.Item) { //Item disPanel needs to have no panel (Default) displayed
			transitionManager.BeginTransition(toPanel.itemTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.In, false, false);
		} else {
			// When the current view is the item view, no In transition is started here for a
			// category target. Otherwise, if a transition is running, the new panel is queued
			// behind it with the old panel's items, and if not, it starts at once.
			if (ShopPanelVariables.CurrentShopPanel.type != ShopPanelVars.ShopPanelType.Item) {
				if (transitionManager.IsTransitioning) {
					transitionManager.AddItemsToQueue(toPanel.itemTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.In, true, true, ShopPanelVariables.CurrentShopPanel.itemTransforms);
				} else {
					transitionManager.BeginTransition(toPanel.itemTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.In, true, true);
				}
			}
		}

		ShopPanelVariables.CurrentShopPanel = toPanel;
		// Selecting a non-item view cancels a build started from the shop, but leaves edits of
		// placed buildings running.
		if (ShopPanelVariables.CurrentShopPanel.type != ShopPanelVars.ShopPanelType.Item) {
			if (ConstructionHandler.IsConstructing) {
				if (ConstructionHandler.FromShop) {
					ConstructionHandler.StopBuilding(true);
				}
			}
			// The header shows the enum name. Example: switching to the water panel sets ">
			// Water", and the default panel clears it.
			if (ShopPanelVariables.CurrentShopPanel.type != ShopPanelVars.ShopPanelType.Default) {
				ShopPanelVariables.currentPanelText.text = String.Format("> {0}", ShopPanelVariables.CurrentShopPanel.type);
			} else {
				ShopPanelVariables.currentPanelText.text = string.Empty;
			}
			ShopPanelVariables.sectionPanel = ShopPanelVariables.CurrentShopPanel;
		}
	}

	/// <summary>
	/// Opens an item view for a building, or closes it again when the same building is picked
	/// twice.
	/// </summary>
	public void SwitchShopPanel(ShopPanelVars.ShopPanel toPanel, int buildingID) {
		// For non-item targets, sectionPanel is saved from the current panel before the switch,
		// because SwitchShopPanel overwrites CurrentShopPanel.
		if (toPanel.type != ShopPanelVars.ShopPanelType.Item) {
			//Set new type before switching since that sets currentPanel
			ShopPanelVariables.sectionPanel = ShopPanelVariables.CurrentShopPanel;
		} 
		// While an item is on show, choosing the same building ID again returns to the section
		// panel. A different ID does nothing until the view is left.
		if (ShopPanelVariables.CurrentShopPanel.type == ShopPanelVars.ShopPanelType.Item) {
			if (ShopPanelVariables.selectedBuildingID == buildingID) {
				SwitchShopPanel(ShopPanelVariables.sectionPanel);
			}
		} else {
			// UpdateItemPanel runs after the switch so selectedBuildingID and the text fields
			// match the building just chosen.
			SwitchShopPanel(toPanel);
			UpdateItemPanel(buildingID);
		}
	}
				   
	/// <summary>
	/// Cancels construction and sets the "Open" parameter false on the panel animators. The farm
	/// and item animators are always used, while the fun and water animators are only used when
	/// assigned.
	/// </summary>
	public void ForceShopPanelToDefault() {
		if (ConstructionHandler.IsConstructing) {
			ConstructionHandler.StopBuilding(true);
		}
		ShopPanelVariables.farmPanel.animator.SetBool(OpenHash, false);
		if (ShopPanelVariables.funPanel.animator) {
			ShopPanelVariables.funPanel.animator.SetBool(OpenHash, false);
		}
		ShopPanelVariables.itemPanel.animator.SetBool(OpenHash, false);
		if (ShopPanelVariables.waterPanel.animator) {
			ShopPanelVariables.waterPanel.animator.SetBool(OpenHash, false);
		}
	}

	/// <summary>
	/// Picks the base egg for the rarity, tints the panel image and refills the egg panel. A rarity
	/// outside the three cases keeps the previously selected egg.
	/// </summary>
	public void SwitchEggPanel(Chicken.ChickenRarity rarity, Color panelColor) {
		switch (rarity) {
			case Chicken.ChickenRarity.Normal:
				selectedEgg = ChickenHandler.BaseEggNormal;
				break;
			case Chicken.ChickenRarity.Rare:
				selectedEgg = ChickenHandler.BaseEggRare;
				break;
			case Chicken.ChickenRarity.Golden:
				selectedEgg = ChickenHandler.BaseEggGolden;
				break;
			default:
				break;
		}
		EggPanelImage.color = panelColor;
		UpdateEggShopValues(selectedEgg);
	}

	/// <summary>
	/// Opens or closes the farm info panel, with the same camera and rehoming guards as the shop.
	/// </summary>
	public void ToggleFarmInfo() {
		if (GameController.usingTargetCam) { //If TargetCam active ignore
			return;
		}
		if (ChickenMenuHandler.RehomingChicken) {
			return;
		}
		AudioManager.instance.PlayUISound(AudioManager.UISound.Confirm);
		// Flipped before the other panels are forced shut, so their Force methods see this panel
		// as open and add their transforms to the previous lerps. AnyPanelOpen is written after
		// those calls for the same reason as in ToggleShop.
		FarmInfoPanelOpen = !FarmInfoPanelOpen;
		ForceShopToState(false);
		ForceEggShopToState(false);
		ForceOptionsToState(false);
		ForceChickenMenuToState(false);
		ForceMissionsMenuToState(false);
		AnyPanelOpen = FarmInfoPanelOpen;
		// Stats are refreshed before the object is activated and moved in, so the panel never
		// shows old values while sliding in.
		if (FarmInfoPanelOpen) {
			UpdateFarmInfoStats();
			FarmInfoObject.SetActive(true);
			transitionManager.BeginTransition(FarmInfoObject.transform, TransitionManager.TransType.Parallel, TransitionManager.InOut.In, true, true, transitionManager.LerpSpeed);
		} else {
			transitionManager.BeginTransition(FarmInfoObject.transform, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, true, true, transitionManager.LerpSpeed);
		}
		infoRing.HideRing();
	}

	/// <summary>
	/// Shuts or opens the farm info flag without any sound or info ring change. It returns at once
	/// when the flag already matches, so repeated calls from the other toggles cost nothing.
	/// </summary>
	public void ForceFarmInfoToState(bool open) {
		if (GameController.usingTargetCam) {
			return;
		}
		if (FarmInfoPanelOpen == open) {
			return;
		}
		FarmInfoPanelOpen = open;
		AnyPanelOpen = open;
		if (!FarmInfoPanelOpen) {
			// When nothing else is open, the panel animates out on its own. Otherwise its
			// transform is added to the previous lerps of the transition another panel is
			// starting. Example: ToggleOptions sets OptionsPanelOpen to true before calling this,
			// so the second branch runs.
			if (!ShopPanelOpen && !EggShopOpen && !OptionsPanelOpen && !ChickenMenuOpen && !MissionsMenuOpen) {
				transitionManager.BeginTransition(FarmInfoObject.transform, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, false, false, transitionManager.LerpSpeed);
			} else {
				transitionManager.AddItemToPrevLerps(FarmInfoObject.transform);
			}
		}
	}

	/// <summary>
	/// Opens or closes the egg shop, with the usual camera and rehoming guards. On open it prepares
	/// the selected egg, the egg costs, the selected incubator's panel and the rare and golden
	/// locks before the transition starts.
	/// </summary>
	public void ToggleEggShop() {
		if (GameController.usingTargetCam) {
			return;
		}
		if (ChickenMenuHandler.RehomingChicken) {
			return;
		}
		AudioManager.instance.PlayUISound(AudioManager.UISound.Confirm);
		EggShopOpen = !EggShopOpen;
		ForceShopToState(false);
		ForceFarmInfoToState(false);
		ForceOptionsToState(false);
		ForceChickenMenuToState(false);
		ForceMissionsMenuToState(false);
		if (EggShopOpen) {
			// A base cost of 0 is taken to mean no egg has been set up, so the normal egg is
			// selected. Otherwise the current egg is refreshed.
			if (selectedEgg.BaseCost == 0) {
				SwitchEggPanel(Chicken.ChickenRarity.Normal, NormalEggButton.ButtonColor);
			} else {
				UpdateEggShopValues(selectedEgg);
			}
			UpdateEggCost();
			if (infoRing.SelectedBuildingInScene != null) {
				UpdateIncubatorPanel(infoRing.SelectedBuildingInScene);
			}
			// Unlocks follow farm level: below 1 both rare and golden are locked, at 1 only rare
			// is unlocked, and at 2 or above both are unlocked. A lock overlay at Vector3.zero
			// covers its button, and EggLockOffScreen moves it away.
			if (GameController.farmBoundsHandler.CurrentFarmLevel < 1) {
				RareEggLockedTransform.localPosition = Vector3.zero;
				RareEggButton.Unlocked = false;
				GoldenEggLockedTransform.localPosition = Vector3.zero;
				GoldenEggButton.Unlocked = false;
			} else if (GameController.farmBoundsHandler.CurrentFarmLevel == 1) {
				RareEggLockedTransform.localPosition = EggLockOffScreen;
				RareEggButton.Unlocked = true;
				GoldenEggLockedTransform.localPosition = Vector3.zero;
				GoldenEggButton.Unlocked = false;
			} else if (GameController.farmBoundsHandler.CurrentFarmLevel >= 2) {
				RareEggLockedTransform.localPosition = EggLockOffScreen;
				RareEggButton.Unlocked = true;
				GoldenEggLockedTransform.localPosition = EggLockOffScreen;
				GoldenEggButton.Unlocked = true;
			}
			transitionManager.BeginTransition(EggShopTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.In, true, true);
		} else {
			transitionManager.BeginTransition(EggShopTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, false, false);
		}
		// Opening the egg shop also hides the info ring's upgrade interface if it is open.
		if (infoRing.UpgradeInterface.isOpen && EggShopOpen) {
			infoRing.UpgradeInterface.HidePanel();
		}
		// Written last because the Force calls above set AnyPanelOpen to false.
		AnyPanelOpen = EggShopOpen;
	}

	/// <summary>
	/// Forces the egg shop flag without checking the target camera. Forcing it open always selects
	/// the normal egg before transitioning in.
	/// </summary>
	public void ForceEggShopToState(bool open) {
		if (EggShopOpen == open) {
			return;
		}
		EggShopOpen = open;
		AnyPanelOpen = open;
		if (EggShopOpen) {
			SwitchEggPanel(Chicken.ChickenRarity.Normal, NormalEggButton.ButtonColor);
			transitionManager.BeginTransition(EggShopTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.In, true, true);
		} else {
			// Closing while another panel is open adds the egg shop transforms to the queued
			// previous lerps if a transition is already running, or to the current previous lerps
			// if not, so they move out with the other panel's transition.
			if (!ShopPanelOpen && !FarmInfoPanelOpen && !OptionsPanelOpen && !ChickenMenuOpen && !MissionsMenuOpen) {
				transitionManager.BeginTransition(EggShopTransforms, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, false, false);
			} else {
				if (transitionManager.IsTransitioning) {
					for (int i = 0; i < EggShopTransforms.Length; i++) {
						transitionManager.AddItemToQueuePrevLerps(EggShopTransforms[i]);
					}
				} else {
					for (int i = 0; i < EggShopTransforms.Length; i++) {
						transitionManager.AddItemToPrevLerps(EggShopTransforms[i]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Flips the more-info panel, drives its animator through the "Open" parameter and swaps the
	/// open and close buttons between MoreInfoButtonPos and the offscreen spot.
	/// </summary>
	public void ToggleMoreInfoUI() {
		AudioManager.instance.PlayUISound(AudioManager.UISound.Confirm);
		MoreInfoOpen = !MoreInfoOpen;
		MoreInfoUIAnimator.SetBool(OpenHash, MoreInfoOpen);
		if (MoreInfoOpen) {
			MoreInfoCloseButton.localPosition = MoreInfoButtonOffscreen;
			MoreInfoOpenButton.localPosition = MoreInfoButtonPos;
		} else {
			MoreInfoOpenButton.localPosition = MoreInfoButtonOffscreen;
			MoreInfoCloseButton.localPosition = MoreInfoButtonPos;
		}
	}

	/// <summary>
	/// Same pattern as ToggleMoreInfoUI for the bottom stats bar, using its own animator and the
	/// (0,-200,0) offscreen spot. There are no camera or rehoming guards.
	/// </summary>
	public void ToggleBottomStats() {
		AudioManager.instance.PlayUISound(AudioManager.UISound.Confirm);
		BottomStatsOpen = !BottomStatsOpen;
		BottomStatsAnimator.SetBool(OpenHash, BottomStatsOpen);
		if (BottomStatsOpen) {
			BottomStatsOpenButton.localPosition = BottomStatsButtonOffscreen;
			BottomStatsCloseButton.localPosition = BottomStatsButtonPos;
		} else {
			BottomStatsOpenButton.localPosition = BottomStatsButtonPos;
			BottomStatsCloseButton.localPosition = BottomStatsButtonOffscreen;
		}
	}

	/// <summary>
	/// Opens or closes the options panel with the usual guards. On open it also syncs the option
	/// toggles from PlayerPrefs.
	/// </summary>
	public void ToggleOptions() {
		if (GameController.usingTargetCam) { //If TargetCam active ignore
			return;
		}
		if (ChickenMenuHandler.RehomingChicken) {
			return;
		}
		AudioManager.instance.PlayUISound(AudioManager.UISound.Confirm);
		OptionsPanelOpen = !OptionsPanelOpen;
		ForceShopToState(false);
		ForceEggShopToState(false);
		ForceFarmInfoToState(false);
		ForceChickenMenuToState(false);
		ForceMissionsMenuToState(false);
		// Written after the Force calls, which each set AnyPanelOpen to false.
		AnyPanelOpen = OptionsPanelOpen;
		if (OptionsPanelOpen) {
			if (!OptionsObject.activeSelf) {
				OptionsObject.SetActive(true);
			}
			transitionManager.BeginTransition(OptionsObject.transform, TransitionManager.TransType.Parallel, TransitionManager.InOut.In, true, true, transitionManager.LerpSpeed);
			// GetInt returns 0 for a missing key, so shadows show as off until "ShadowsOn" is
			// stored as 1.
			if (PlayerPrefs.GetInt("ShadowsOn") == 1) {
				GameController.ShadowToggle.isOn = true;
			} else {
				GameController.ShadowToggle.isOn = false;
			}
			// Hatch skip and delete skip are only applied when their keys exist, so with no saved
			// value the toggles and GameController flags keep their current state. When a key
			// exists, the toggle and the flag are set together.
			if (PlayerPrefs.HasKey("HatchSkip")) {
				if (PlayerPrefs.GetInt("HatchSkip") == 1) {
					GameController.HatchSkipToggle.isOn = true;
					GameController.SkipHatchAnims = true;
				} else {
					GameController.HatchSkipToggle.isOn = false;
					GameController.SkipHatchAnims = false;
				}
			}
			if (PlayerPrefs.HasKey("DeleteSkip")) {
				if(PlayerPrefs.GetInt("DeleteSkip") == 1) {
					GameController.DeletionSkipToggle.isOn = true;
					GameController.SkipDeleteMessages = true;
				} else {
					GameController.DeletionSkipToggle.isOn = false;
					GameController.SkipDeleteMessages = false;
				}
			}
		} else {
			transitionManager.BeginTransition(OptionsObject.transform, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, false, false, transitionManager.LerpSpeed);
		}
		infoRing.HideRing();
	}

	/// <summary>
	/// Same rules as ForceFarmInfoToState: it returns early when the state already matches,
	/// animates out alone when no other panel is open, and otherwise adds the options transform to
	/// the previous lerps.
	/// </summary>
	public void ForceOptionsToState(bool open) {
		if (GameController.usingTargetCam) {
			return;
		}
		if (OptionsPanelOpen == open) {
			return;
		}
		OptionsPanelOpen = open;
		AnyPanelOpen = open;
		if (!OptionsPanelOpen) {
			if (!ShopPanelOpen && !EggShopOpen && !FarmInfoPanelOpen && !ChickenMenuOpen && !MissionsMenuOpen) {
				transitionManager.BeginTransition(OptionsObject.transform, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, false, false, transitionManager.LerpSpeed);
			} else {
				transitionManager.AddItemToPrevLerps(OptionsObject.transform);
			}
		}
	}

	/// <summary>
	/// Opens or closes the chicken menu with the usual guards. This toggle transitions
	/// sequentially, while the forced close uses a parallel transition.
	/// </summary>
	public void ToggleChickenMenu() {
		if (GameController.usingTargetCam) { //If TargetCam active ignore
			return;
		}
		if (ChickenMenuHandler.RehomingChicken) {
			return;
		}
		AudioManager.instance.PlayUISound(AudioManager.UISound.Confirm);
		ChickenMenuOpen = !ChickenMenuOpen;
		ForceShopToState(false);
		ForceEggShopToState(false);
		ForceFarmInfoToState(false);
		ForceOptionsToState(false);
		ForceMissionsMenuToState(false);
		AnyPanelOpen = ChickenMenuOpen;
		if (ChickenMenuOpen) {
			if (!ChickenMenuObject.activeSelf) {
				ChickenMenuObject.SetActive(true);
			}
			transitionManager.BeginTransition(ChickenMenuObject.transform, TransitionManager.TransType.Sequential, TransitionManager.InOut.In, true, true, transitionManager.LerpSpeed);
			// Chickens are sorted after the In transition starts, each time the menu opens.
			chickenMenu.SortChickens();
		} else {
			transitionManager.BeginTransition(ChickenMenuObject.transform, TransitionManager.TransType.Sequential, TransitionManager.InOut.Out, false, false, transitionManager.LerpSpeed);
		}
		infoRing.HideRing();
	}

	/// <summary>
	/// Forces the chicken menu flag. When another panel is open, the menu's transform is added to
	/// the previous lerps instead of animating out alone.
	/// </summary>
	public void ForceChickenMenuToState(bool open) {
		if (GameController.usingTargetCam) {
			return;
		}
		if (ChickenMenuOpen == open) {
			return;
		}
		ChickenMenuOpen = open;
		AnyPanelOpen = open;
		if (!ChickenMenuOpen) {
			if (!ShopPanelOpen && !EggShopOpen && !FarmInfoPanelOpen && !OptionsPanelOpen && !MissionsMenuOpen) {
				transitionManager.BeginTransition(ChickenMenuObject.transform, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, false, false, transitionManager.LerpSpeed);
			} else {
				transitionManager.AddItemToPrevLerps(ChickenMenuObject.transform);
			}
		}
	}

	/// <summary>
	/// Opens or closes the missions menu with the same guards and ordering as the chicken menu,
	/// activating the object on open and hiding the info ring afterwards.
	/// </summary>
	public void ToggleMissionsMenu() {
		if (GameController.usingTargetCam) { //If TargetCam active ignore
			return;
		}
		if (ChickenMenuHandler.RehomingChicken) {
			return;
		}
		MissionsMenuOpen = !MissionsMenuOpen;
		AudioManager.instance.PlayUISound(AudioManager.UISound.Confirm);
		ForceShopToState(false);
		ForceEggShopToState(false);
		ForceFarmInfoToState(false);
		ForceOptionsToState(false);
		ForceChickenMenuToState(false);
		AnyPanelOpen = MissionsMenuOpen;
		if (MissionsMenuOpen) {
			if (!MissionsMenuObject.activeSelf) {
				MissionsMenuObject.SetActive(true);
			}
			transitionManager.BeginTransition(MissionsMenuObject.transform, TransitionManager.TransType.Sequential, TransitionManager.InOut.In, true, true, transitionManager.LerpSpeed);
		} else {
			transitionManager.BeginTransition(MissionsMenuObject.transform, TransitionManager.TransType.Sequential, TransitionManager.InOut.Out, false, false, transitionManager.LerpSpeed);

		}
		infoRing.HideRing();
	}

	/// <summary>
	/// Forces the missions flag with the same early-return and previous-lerp rules as the other
	/// Force methods.
	/// </summary>
	public void ForceMissionsMenuToState(bool open) {
		if (GameController.usingTargetCam) {
			return;
		}
		if (MissionsMenuOpen == open) {
			return;
		}
		MissionsMenuOpen = open;
		AnyPanelOpen = open;
		if (!MissionsMenuOpen) {
			if (!ShopPanelOpen && !EggShopOpen && !FarmInfoPanelOpen && !OptionsPanelOpen && !ChickenMenuOpen) {
				transitionManager.BeginTransition(MissionsMenuObject.transform, TransitionManager.TransType.Parallel, TransitionManager.InOut.Out, false, false, transitionManager.LerpSpeed);
			} else {
				transitionManager.AddItemToPrevLerps(MissionsMenuObject.transform);
			}
		}
	}
	#endregion
	
#region Egg Shop Functions
	/// <summary>
	/// Buys the selected egg by rarity through ChickenHandler. A null selection logs an error and
	/// buys nothing, and an unknown rarity does nothing.
	/// </summary>
	public void BuyEgg() {
		if (selectedEgg == null) {
			Debug.LogError("Selected Egg is null! Can't buy anything!");
			return;
		}
		switch (selectedEgg.EggRarity) {
			case Chicken.ChickenRarity.Normal:
				ChickenHandler.BuyNormalEgg();
				break;
			case Chicken.ChickenRarity.Rare:
				ChickenHandler.BuyRareEgg();
				break;
			case Chicken.ChickenRarity.Golden:
				ChickenHandler.BuyGoldenEgg();
				break;	
			default:
				break;
		}
	}
	#endregion
	
#region Sorting panels
	/// <summary>
	/// Callable from the inspector through the Odin Button attribute. Only the fun, water and land
	/// panels are sorted; the farm panel keeps its creation order.
	/// </summary>
	[Button]
	public void SortAllShopPanels() {
		//This is good enough, they only become unlocked at set moments I wouldn't expect anyone to rely on sorting unlocked buttons
		//They should all already be in the correct batches, we don't rearrange farm buildings anyway there's only 3 and that's set in concrete.
		SortShopPanel(ShopPanelVariables.funPanel);
		SortShopPanel(ShopPanelVariables.waterPanel);
		SortShopPanel(ShopPanelVariables.landPanel);
	}

	/// <summary>
	/// Maps a category to its panel and sorts it. Farm and any unknown category do nothing.
	/// </summary>
	public void SortShopPanel(Building.BCategory category) {
		//This is used in the GameController anytime something is unlocked.
		switch (category) {
			case Building.BCategory.Farm:
				break;
			case Building.BCategory.Fun:
				SortShopPanel(ShopPanelVariables.funPanel);
				break;
			case Building.BCategory.Water:
				SortShopPanel(ShopPanelVariables.waterPanel);
				break;
			case Building.BCategory.Land:
				SortShopPanel(ShopPanelVariables.landPanel);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Unlocked buttons come first, because OrderByDescending places true before false, and each
	/// group runs in ascending base cost. Example: A (locked, 50), B (unlocked, 200) and C
	/// (unlocked, 100) become C, B, A. Equal keys keep their earlier order.
	/// </summary>
	public void SortShopPanel(ShopPanelVars.ShopPanel shopPanel) {
		shopPanel.items = shopPanel.items.OrderByDescending(a => GameController.BaseBuildings[a.buildingToBuyID].Unlocked).ThenBy(a => GameController.BaseBuildings[a.buildingToBuyID].BaseCost).ToList();
		// Sibling indices are reset to match the list, so the layout shows the sorted order.
		// itemTransforms is not reordered.
		for(int i = 0; i < shopPanel.items.Count; i++) {
			shopPanel.items[i].transform.SetSiblingIndex(i);
		}
	}
	#endregion
	
#region UI Creation
	/// <summary>
	/// Creates Shop UI items from the base buildings of each category
	/// </summary>
	[Button]
	public void CreateShopUI() {
		//Clear out array and reset ready for creation
		ShopPanelVariables.farmPanel.items.Clear();
		// Only the lists are cleared. Buttons already under each content holder stay in the
		// hierarchy.
		ShopPanelVariables.funPanel.items.Clear();
		ShopPanelVariables.waterPanel.items.Clear();
		ShopPanelVariables.landPanel.items.Clear();

		ShopPanelVariables.farmPanel.itemTransforms.Clear();
		ShopPanelVariables.funPanel.itemTransforms.Clear();
		ShopPanelVariables.waterPanel.itemTransforms.Clear();
		ShopPanelVariables.landPanel.itemTransforms.Clear();

		var incNum = 0;
		// Walks every BCategory value and creates one button per base building of that category,
		// in the order GetAllBaseBuildingsOfCategory returns. Because CreateUIInSection appends,
		// the list index matches that order.
		foreach (var category in Enum.GetValues(typeof(Building.BCategory))) {
			incNum = 0;
			var buildings = GameController.GetAllBaseBuildingsOfCategory((Building.BCategory)category);
			for (int i = 0; i < buildings.Length; i++) {
				CreateUIInSection((Building.BCategory)category, buildings[i].ID, i);
				incNum++;
			}
		}
	}

	/// <summary>
	/// Replaces a category's two lists with new empty lists whose capacity is the array length.
	/// Their Count stays 0 until items are added.
	/// </summary>
	private void AssignShopButtonArrays(Building[] buildArray, Building.BCategory type) {
		//Clear out array and reset ready for creation
		switch (type) {
			case Building.BCategory.Farm:
				ShopPanelVariables.farmPanel.items = new List<ShopPanelButton>(buildArray.Length);
				ShopPanelVariables.farmPanel.itemTransforms = new List<Transform>(buildArray.Length);
				break;
			case Building.BCategory.Fun:
				ShopPanelVariables.funPanel.items = new List<ShopPanelButton>(buildArray.Length);
				ShopPanelVariables.funPanel.itemTransforms = new List<Transform>(buildArray.Length);
				break;
			case Building.BCategory.Water:
				ShopPanelVariables.waterPanel.items = new List<ShopPanelButton>(buildArray.Length);
				ShopPanelVariables.waterPanel.itemTransforms = new List<Transform>(buildArray.Length);
				break;
			case Building.BCategory.Land:
				ShopPanelVariables.landPanel.items = new List<ShopPanelButton>(buildArray.Length);
				ShopPanelVariables.landPanel.itemTransforms = new List<Transform>(buildArray.Length);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Scans the category's content holder children for a ShopPanelButton with the given building
	/// ID. Every child must carry that component. An unknown category returns false.
	/// </summary>
	private bool DoesUIContain(Building.BCategory buildType, int buildingID) {
		switch (buildType) {
			case Building.BCategory.Farm:
				foreach (Transform shopButton in ShopPanelVariables.farmPanel.contentHolder) {
					if(shopButton.GetComponent<ShopPanelButton>().buildingToBuyID == buildingID) {
						return true;
					}
				}
				break;
			case Building.BCategory.Fun:
				foreach (Transform shopButton in ShopPanelVariables.funPanel.contentHolder) {
					if (shopButton.GetComponent<ShopPanelButton>().buildingToBuyID == buildingID) {
						return true;
					}
				}
				break;
			case Building.BCategory.Water:
				foreach (Transform shopButton in ShopPanelVariables.waterPanel.contentHolder) {
					if (shopButton.GetComponent<ShopPanelButton>().buildingToBuyID == buildingID) {
						return true;
					}
				}
				break;
			case Building.BCategory.Land:
				foreach (Transform shopButton in ShopPanelVariables.landPanel.contentHolder) {
					if (shopButton.GetComponent<ShopPanelButton>().buildingToBuyID == buildingID) {
						return true;
					}
				}
				break;
			default:
				break;
		}
		return false;
	}

	/// <summary>
	/// Same scan as DoesUIContain, but returns the matching button, or null when none matches or
	/// the category is unknown.
	/// </summary>
	private ShopPanelButton GrabExistingButton(Building.BCategory buildType, int buildingID) {
		switch (buildType) {
			case Building.BCategory.Farm:
				foreach (Transform shopButton in ShopPanelVariables.farmPanel.contentHolder) {
					if (shopButton.GetComponent<ShopPanelButton>().buildingToBuyID == buildingID) {
						return shopButton.GetComponent<ShopPanelButton>();
					}
				}
				break;
			case Building.BCategory.Fun:
				foreach (Transform shopButton in ShopPanelVariables.funPanel.contentHolder) {
					if (shopButton.GetComponent<ShopPanelButton>().buildingToBuyID == buildingID) {
						return shopButton.GetComponent<ShopPanelButton>();
					}
				}
				break;
			case Building.BCategory.Water:
				foreach (Transform shopButton in ShopPanelVariables.waterPanel.contentHolder) {
					if (shopButton.GetComponent<ShopPanelButton>().buildingToBuyID == buildingID) {
						return shopButton.GetComponent<ShopPanelButton>();
					}
				}
				break;
			case Building.BCategory.Land:
				foreach (Transform shopButton in ShopPanelVariables.landPanel.contentHolder) {
					if (shopButton.GetComponent<ShopPanelButton>().buildingToBuyID == buildingID) {
						return shopButton.GetComponent<ShopPanelButton>();
					}
				}
				break;
			default:
				break;
		}
		return null;
	}

	/// <summary>
	/// Overwrites slot incNum in both lists of the category's panel, with the farm panel used for
	/// unknown categories. Both lists must already hold more than incNum entries, or the indexing
	/// throws.
	/// </summary>
	private void AssignUIInSection(Building.BCategory category, int id, int incNum, ShopPanelButton panelButton) {
		//Get correct panel to assign, could wanna pass this as an argument for ease of assigning
		ShopPanelVars.ShopPanel panel;
		switch (category) {
			case Building.BCategory.Farm:
				panel = ShopPanelVariables.farmPanel;
				break;
			case Building.BCategory.Fun:
				panel = ShopPanelVariables.funPanel;
				break;
			case Building.BCategory.Water:
				panel = ShopPanelVariables.waterPanel;
				break;
			case Building.BCategory.Land:
				panel = ShopPanelVariables.landPanel;
				break;
			default:
				panel = ShopPanelVariables.farmPanel;
				break;
		}
		//Replace button in array with our newly found one
		panel.items[incNum] = panelButton;
		panel.itemTransforms[incNum] = panelButton.transform;
	}

	/// <summary>
	/// Instantiates one shop button under the category's content holder, wires it and its info
	/// button to this handler and the ConstructionHandler, colors it by category, fills name, cost
	/// and sprite, and sets its lock state. An unknown category uses the farm panel and the farm
	/// color.
	/// </summary>
	private void CreateUIInSection(Building.BCategory category, int id, int incNum) {
		//Get correct disPanel to create UI for
		ShopPanelVars.ShopPanel panel;
		switch (category) {
			case Building.BCategory.Farm:
				panel = ShopPanelVariables.farmPanel;
				break;
			case Building.BCategory.Fun:
				panel = ShopPanelVariables.funPanel;
				break;
			case Building.BCategory.Water:
				panel = ShopPanelVariables.waterPanel;
				break;
			case Building.BCategory.Land:
				panel = ShopPanelVariables.landPanel;
				break;
			default:
				panel = ShopPanelVariables.farmPanel;
				break;
		}
		//Instantiate and sort the first UI buttons out
		var buildingUI = Instantiate(ShopPanelVariables.ShopItemPrefab, panel.contentHolder).GetComponent<ShopPanelButton>();
		// The object name is made from the building name so buttons can be told apart in the
		// hierarchy.
		buildingUI.name = GameController.BaseBuildings[id].Name + " Buy Button";
		buildingUI.uiHandler = this;
		buildingUI.infoButton.uiHandler = this;
		buildingUI.constructionHandler = ConstructionHandler;
		buildingUI.infoButton.constructionHandler = ConstructionHandler;
		// The color is stored on the button and applied to its Image, and the info button copies
		// the stored value below.
		switch (category) {
			case Building.BCategory.Farm:
				buildingUI.thisButtonColor = ShopPanelVariables.FarmColor;
				buildingUI.GetComponent<Image>().color = ShopPanelVariables.FarmColor;
				break;
			case Building.BCategory.Fun:
				buildingUI.thisButtonColor = ShopPanelVariables.FunColor;
				buildingUI.GetComponent<Image>().color = ShopPanelVariables.FunColor;
				break;
			case Building.BCategory.Water:
				buildingUI.thisButtonColor = ShopPanelVariables.WaterColor;
				buildingUI.GetComponent<Image>().color = ShopPanelVariables.WaterColor;
				break;
			case Building.BCategory.Land:
				buildingUI.thisButtonColor = ShopPanelVariables.LandColor;
				buildingUI.GetComponent<Image>().color = ShopPanelVariables.LandColor;
				break;
			default:
				buildingUI.thisButtonColor = ShopPanelVariables.FarmColor;
				buildingUI.GetComponent<Image>().color = ShopPanelVariables.FarmColor;
				break;
		}
		buildingUI.buildingToBuyID = id;
		buildingUI.infoButton.buildingToBuyID = id;
		buildingUI.buildingName.text = GameController.BaseBuildings[id].Name;
		buildingUI.infoButton.thisButtonColor = buildingUI.thisButtonColor;
		buildingUI.buildingCost.text = GameController.FormatNumber(GameController.BaseBuildings[id].CurrCost);
		// The sprite is only replaced when the building's prefab has one, so the prefab button's
		// default sprite stays otherwise.
		if (GameController.BuildingPrefabs[GameController.BaseBuildings[id].PrefabPointID].BuildingSprite != null) {
			buildingUI.buildingSprite.sprite = GameController.BuildingPrefabs[GameController.BaseBuildings[id].PrefabPointID].BuildingSprite;
		}
		// The initial lock state comes from the base building. UpdateAllShopItemUnlockStates and
		// UpdateShopItemUnlockState change it later.
		if (GameController.BaseBuildings[id].Unlocked) {
			buildingUI.UnlockButton();
		} else {
			buildingUI.LockButton();
		}

		//back end stuff
		panel.items.Add(buildingUI);
		// Both lists are appended together, so the same index refers to the same button in items
		// and itemTransforms until SortShopPanel reorders items.
		panel.itemTransforms.Add(buildingUI.transform);
	}
	#endregion

}
