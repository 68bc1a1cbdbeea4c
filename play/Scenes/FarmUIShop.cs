/*
 * Builds the building shop and the egg shop in code and stores their pieces on UIHandler. The shop
 * is a set of pages made by ShopPage: a sections page with one button per building category, a
 * page per category, and an item page with its buy button. ShopItemPrefab makes the template for
 * one building entry. The egg shop is a pair of panels hidden at zero scale: egg buttons by
 * rarity, and an info panel that also holds the selected incubator's upgrade controls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    // The Cheeky Shop (UIHandler.ShopPanelVariables): the sections page, one page per building category holding the
    // shop items (made from the item prefab by UIHandler.CreateShopUI), and the item page with its buy button; and
    // the egg shop beside an incubator.
    public static partial class FarmUI
    {
        /// <summary>
        /// Local position for category pages while they are not shown; ShopPage parks every page
        /// there except the sections page and the item page.
        /// </summary>
        static readonly Vector3 panelOffScreen = new Vector3(0, -1000, 0);
        // The sections' buttons by category, and the shop's title and close buttons (the tutorial points at them)
        static Dictionary<Building.BCategory, ShopPanelButton> sectionButtons;
        static ShopPanelTitleButton shopTitleButton, shopCloseButton;

        /// <summary>
        /// Assembles the whole shop into a new ShopPanelVars stored on ui, with one colour per
        /// category and the item template set before any page is built.
        /// </summary>
        static void Shop(UIHandler ui, Transform root)
        {
            ShopPanelVars shop = new ShopPanelVars();
            ui.ShopPanelVariables = shop;
            shop.FarmColor = new Color(0.95f, 0.75f, 0.4f, 1f);
            shop.FunColor = new Color(0.9f, 0.5f, 0.8f, 1f);
            shop.WaterColor = new Color(0.4f, 0.7f, 0.95f, 1f);
            shop.LandColor = new Color(0.5f, 0.8f, 0.4f, 1f);
            shop.ShopItemPrefab = ShopItemPrefab();

            Transform panel = Panel("Shop", root, false);
            ui.ShopObject = panel.gameObject;

            // The title goes back to the sections, the close button closes the shop
            shopTitleButton = Add<ShopPanelTitleButton>("ShopTitle", panel);
            shopTitleButton.gameObject.AddComponent<Image>();
            Text("ShopTitleText", shopTitleButton.transform, "Cheeky Shop");
            shop.ShopTitleTransform = shopTitleButton.transform;
            shopCloseButton = Add<ShopPanelTitleButton>("ShopCloseButton", panel);
            shopCloseButton.gameObject.AddComponent<Image>();
            // The title and close buttons share one component type; CloseButton is what sets this
            // one apart.
            shopCloseButton.CloseButton = true;
            Text("ShopCloseText", shopCloseButton.transform, "X");
            shop.ShopCloseButtonTransform = shopCloseButton.transform;
            shop.currentPanelText = Text("CurrentShopPanel", panel);

            // Sections: a button per category
            shop.defaultPanel = ShopPage(ShopPanelVars.ShopPanelType.Default, "Sections", panel);
            sectionButtons = new Dictionary<Building.BCategory, ShopPanelButton>();
            // One section button per BCategory value. Each button's target page comes from parsing
            // the category's name as a ShopPanelType, so every category name must also name a
            // ShopPanelType member or Enum.Parse throws. For example, Farm maps to
            // ShopPanelType.Farm.
            foreach (Building.BCategory category in System.Enum.GetValues(typeof(Building.BCategory)))
            {
                ShopPanelButton section = Add<ShopPanelButton>(category + "SectionButton", shop.defaultPanel.contentHolder);
                section.gameObject.AddComponent<Image>();
                section.toPanelType = (ShopPanelVars.ShopPanelType)System.Enum.Parse(typeof(ShopPanelVars.ShopPanelType), category.ToString());
                section.Locked = false;
                section.buildingName = Text(category + "SectionText", section.transform, category.ToString());
                // The section buttons are added both as items and as item transforms of the
                // sections page, and kept by category in sectionButtons.
                shop.defaultPanel.items.Add(section);
                shop.defaultPanel.itemTransforms.Add(section.transform);
                sectionButtons[category] = section;
            }
            // sectionPanel and defaultPanel refer to the same page.
            shop.sectionPanel = shop.defaultPanel;

            // Each category page starts off screen, because ShopPage parks any page that is
            // neither Default nor Item.
            shop.farmPanel = ShopPage(ShopPanelVars.ShopPanelType.Farm, "FarmPanel", panel);
            shop.funPanel = ShopPage(ShopPanelVars.ShopPanelType.Fun, "FunPanel", panel);
            shop.waterPanel = ShopPage(ShopPanelVars.ShopPanelType.Water, "WaterPanel", panel);
            shop.landPanel = ShopPage(ShopPanelVars.ShopPanelType.Land, "LandPanel", panel);

            // The item page: a building's name, description, cost and gives, and its buy button
            shop.itemPanel = ShopPage(ShopPanelVars.ShopPanelType.Item, "ItemPanel", panel);
            Transform page = shop.itemPanel.contentHolder;
            // The item page lists its own content holder as its only item transform.
            shop.itemPanel.itemTransforms.Add(page);
            shop.ItemNameUI = Text("ItemName", page);
            shop.ItemDescUI = Text("ItemDescription", page);
            shop.ItemCostUI = Text("ItemCost", page);
            string[] gives = { "Food", "Water", "Space", "Happy", "EggQuality", "EggStorage" };
            // For each give, a holder and its amount text are stored on shop by composed name.
            // "Food", for example, fills ItemGiveFoodHolderUI and ItemGiveFoodAmountUI.
            foreach (string give in gives)
            {
                RectTransform holder = Add<RectTransform>("ItemGive" + give, page);
                Set(shop, "ItemGive" + give + "HolderUI", holder);
                Set(shop, "ItemGive" + give + "AmountUI", Text("ItemGive" + give + "Amount", holder));
            }
            // The incubation give has a holder but no amount text.
            shop.ItemGiveIncubationHolderUI = Add<RectTransform>("ItemGiveIncubation", page);
            shop.ItemBuyButton = Add<ShopPanelBuyButton>("ItemBuyButton", page);
        }

        // A page of the shop: its image moves on screen when shown; the sections page and the item page stay put
        static ShopPanelVars.ShopPanel ShopPage(ShopPanelVars.ShopPanelType type, string name, Transform parent)
        {
            Image image = Add<Image>(name, parent);
            if (type != ShopPanelVars.ShopPanelType.Default && type != ShopPanelVars.ShopPanelType.Item)
                image.transform.localPosition = panelOffScreen;
            return new ShopPanelVars.ShopPanel
            {
                type = type,
                image = image,
                contentHolder = Panel(name + "Content", image.transform),
                items = new List<ShopPanelButton>(),
                itemTransforms = new List<Transform>(),
                onScreenPosition = Vector3.zero,
                contentScroller = image.gameObject.AddComponent<ScrollRect>(),
                animator = image.gameObject.AddComponent<Animator>(),
            };
        }

        // One shop item: pressing it starts building it, its info button shows its page; locked until unlocked
        static GameObject ShopItemPrefab()
        {
            GameObject item = Engine.Prefab("ShopItem");
            Transform t = item.transform;
            TMPro.TextMeshProUGUI name = Text("BuildingName", t), cost = Text("BuildingCost", t);
            Image sprite = Add<Image>("BuildingSprite", t);
            GameObject locked = Play.Build.UI("Locked", t);
            TMPro.TextMeshProUGUI lockedText = Text("LockedText", locked.transform, "Locked");
            GameObject info = Play.Build.UI("InfoButton", t);

            // The Image and ShopPanelButton go on the root, after its child texts, sprite, lock
            // and info objects exist.
            item.AddComponent<Image>();
            ShopPanelButton button = item.AddComponent<ShopPanelButton>();
            button.buyBuilding = true;
            button.buildingName = name;
            button.buildingCost = cost;
            button.buildingSprite = sprite;
            button.LockedObject = locked;
            button.LockedText = lockedText;

            info.AddComponent<Image>();
            button.infoButton = info.AddComponent<ShopPanelButton>();
            button.infoButton.toPanelType = ShopPanelVars.ShopPanelType.Item;
            button.infoButton.Locked = false;
            button.infoButton.LockedObject = button.LockedObject;
            Play.Build.Wire(item);
            return item;
        }

        // The egg shop: an egg kind per button (rare and golden locked below their farm level), the shown egg's
        // panel with its buy button, and the incubator's values
        static void EggShop(UIHandler ui, Transform root)
        {
            Transform eggs = Panel("EggShop", root);
            Transform info = Panel("EggInfo", root);
            ui.EggShopTransforms = new[] { eggs, info };
            eggs.localScale = Vector3.zero;
            info.localScale = Vector3.zero;

            // Each egg button carries its rarity and a colour, which EggButton uses both for its
            // Image and as ButtonColor.
            ui.NormalEggButton = EggButton("NormalEggButton", eggs, Chicken.ChickenRarity.Normal, new Color(0.95f, 0.95f, 0.9f, 1f));
            ui.RareEggButton = EggButton("RareEggButton", eggs, Chicken.ChickenRarity.Rare, new Color(0.45f, 0.6f, 0.95f, 1f));
            ui.GoldenEggButton = EggButton("GoldenEggButton", eggs, Chicken.ChickenRarity.Golden, new Color(0.95f, 0.8f, 0.25f, 1f));
            Parts(ui, eggs, "NormalEggCostUI", "RareEggCostUI", "GoldenEggCostUI", "RareEggLockedTransform", "GoldenEggLockedTransform");
            Button("EggShopCloseButton", eggs, ui.ToggleEggShop, "Close");

            Parts(ui, info, "EggPanelImage", "EggPanelName", "EggPanelDescription", "EggPanelTime", "EggPanelCost",
                "EggPanelQuality", "EggPanelFood", "EggPanelWater", "EggPanelGiveHappiness", "EggPanelReqHappiness", "EggPanelSpace");
            ui.EggPanelQualityHolder = Text("EggQualityHolder", info, "Egg Quality");
            ui.EggPanelFoodReqHolder = Text("EggFoodHolder", info, "Food");
            ui.EggPanelWaterReqHolder = Text("EggWaterHolder", info, "Water");
            ui.EggPanelHappReqHolder = Text("EggHappinessReqHolder", info, "Happiness Needed");
            ui.EggPanelSpaceReqHolder = Text("EggSpaceHolder", info, "Space");
            ui.EggPanelHappinessHolder = Text("EggHappinessHolder", info, "Happiness");
            // EggPanelSpace is one of the members named in the Parts call above, so that call has
            // to come first. The space cost is always set to "1" here.
            ui.EggPanelSpace.text = "1";
            // The buy button is another EggShopButton, starting as Normal with white, and is
            // marked BuyButton to set it apart from the rarity buttons.
            ui.EggPanelBuyButton = EggButton("EggBuyButton", info, Chicken.ChickenRarity.Normal, White);
            ui.EggPanelBuyButton.BuyButton = true;
            ui.normalEggDescription = "A plain egg. Its chicken eats, drinks and lays eggs without fuss.";
            ui.rareEggDescription = "A rare egg. Its chicken lays better eggs, but its needs and mood are a surprise.";
            ui.goldenEggDescription = "A golden egg! Its chicken lays the best eggs and cheers up the whole farm.";

            Parts(ui, info, "IncubatorNameUI", "IncubatorLevelUI", "IncubatorLevelCostUI", "IncubatorSpeedUpgradeCostUI",
                "IncubatorEggUI", "IncubatorSpeedUI", "IncubatorHatchUI");
            // The selected incubator's upgrades: its speed (hatch time) and its level
            Button("IncubatorSpeedButton", info, On<InfoRingHandler>(r => r.UpgradeIncubatorSpeed()), "Faster");
            Button("IncubatorLevelButton", info, On<InfoRingHandler>(r => r.UpgradeSelectedBuilding()), "Level Up");
        }

        /// <summary>
        /// Adds an EggShopButton with an Image tinted to color, and stores the same colour and the
        /// rarity on the button.
        /// </summary>
        static EggShopButton EggButton(string name, Transform parent, Chicken.ChickenRarity rarity, Color color)
        {
            EggShopButton button = Add<EggShopButton>(name, parent);
            button.gameObject.AddComponent<Image>().color = color;
            button.EggRarity = rarity;
            button.ButtonColor = color;
            return button;
        }
    }
}
