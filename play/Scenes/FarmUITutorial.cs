/*
 * Tutorial builds the TutorialHandler under root, gives it its popup, pointer and the groups of
 * buttons it may switch off, then lists section 0's steps in order and hands them over as the
 * handler's one section. Step makes each step with empty enable lists and its unused targets
 * cleared; Press, ShopPress and Title then point a step at one button, and Look adds a start event
 * that unlocks a camera input. The tutorial, shop, section and construction button fields read
 * here have to be filled before Tutorial runs, because each is dereferenced while the steps are
 * made.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Play
{
    // The tutorial (TutorialHandler): its popup, the buttons it turns off while it runs, and section 0, a new
    // player's first farm: name it, build a coop, food, water and an incubator from the shop, buy an egg for the
    // incubator, hatch it, then look around (pan, zoom). The camera's pan, zoom and rotate unlock as it ends.
    public static partial class FarmUI
    {
        static void Tutorial(UIHandler ui, GameController game, Transform root)
        {
            TutorialHandler tutorial = Play.Build.Add<TutorialHandler>("TutorialHandler", root);
            tutorial.TutorialMoveSpeed = 2f;
            tutorial.BlinkSpeed = 1f;
            tutorial.BlinkColor = new Color(1f, 0.85f, 0.2f, 1f);
            // The anchor position and size are kept on the handler and also applied to the popup's
            // rect right after it is made.
            tutorial.TutorialAnchorPos = new Vector2(0, -350);
            tutorial.TutorialSizeDelta = new Vector2(900, 220);

            // Pressing the popup (or its continue button) goes on from a step that waits for nothing
            Button popup = Button("TutorialPopup", root, tutorial.PressedTutorialHolder, null, false);
            tutorial.TutorialPopUpObject = popup.gameObject;
            tutorial.TutorialPopupRect = (RectTransform)popup.transform;
            tutorial.TutorialPopupRect.anchoredPosition = tutorial.TutorialAnchorPos;
            tutorial.TutorialPopupRect.sizeDelta = tutorial.TutorialSizeDelta;
            tutorial.TutorialTitleField = Text("TutorialTitle", popup.transform);
            tutorial.TutorialDescriptionField = Text("TutorialText", popup.transform);
            tutorial.TutorialContinueObject = Button("TutorialContinueButton", popup.transform, tutorial.PressedTutorialHolder, "Continue", false).gameObject;
            tutorial.IntentionPointerObject = Play.Build.UI("IntentionPointer", root);
            tutorial.IntentionPointerObject.SetActive(false);
            popup.gameObject.SetActive(false);

            ShopPanelVars shop = ui.ShopPanelVariables;
            // The items of the farm, fun, water and land sections in one list: it is searched for
            // each needed building's item and makes up most of AllShopButtons.
            List<ShopPanelButton> items = new[] { shop.farmPanel, shop.funPanel, shop.waterPanel, shop.landPanel }.SelectMany(p => p.items).ToList();
            tutorial.AllButtons = tutorialButtons.ToArray();
            tutorial.ShopPanelTitleButton = shopTitleButton;
            tutorial.ShopPanelExitButton = shopCloseButton;
            // The default panel's items, then every section item, then each item's info button;
            // with 3 items in each of the four sections that is the default count plus 12 plus 12.
            tutorial.AllShopButtons = shop.defaultPanel.items.Concat(items).Concat(items.Select(i => i.infoButton)).ToArray();
            tutorial.AllConstructionButton = constructionButtons.Values.ToArray();
            tutorial.AllEggShopButtons = new[] { ui.NormalEggButton, ui.RareEggButton, ui.GoldenEggButton, ui.EggPanelBuyButton };

            List<TutorialStep> steps = new List<TutorialStep>();
            steps.Add(Step(TutorialStep.WaitForType.None, "Welcome to your very own chicken farm! Tap here to carry on."));
            TutorialStep name = Step(TutorialStep.WaitForType.InputFieldEvent, "First things first: give your farm a name.");
            name.WaitForInput = ui.FarmNameInputField;
            steps.Add(name);
            // Find gives null when no tutorial button is named "ShopButton", and Press then fails
            // as it reads that button's Image.
            steps.Add(Press(Step(TutorialStep.WaitForType.ButtonPress, "Let's build! Open the Cheeky Shop."), tutorialButtons.Find(b => b.name == "ShopButton")));

            // A coop, food, water and an incubator, each from its shop section, put down with the place button
            var needs = new (Building.GiveType give, string text)[]
            {
                (Building.GiveType.Space, "Buy a {0}: your chickens sleep in it and lay their eggs there."),
                (Building.GiveType.Food, "Chickens get hungry! Buy a {0}."),
                (Building.GiveType.Water, "And thirsty! Buy a {0}."),
                (Building.GiveType.Incubation, "Last, buy an {0}: eggs hatch in it."),
            };
            // The dictionary indexer throws KeyNotFoundException if "PlaceButton", or "MoveButton"
            // or "RotateButton" below, is missing.
            ConstructionButton place = constructionButtons["PlaceButton"];
            // The section whose open step was added last; null until the first need, so no
            // back-to-sections step comes before the first section.
            ShopPanelButton section = null;
            foreach (var need in needs)
            {
                // The first building in BaseBuildings order that is unlocked, needs farm level 0
                // and gives this need; First throws InvalidOperationException when none does, and
                // likewise for the item below if no shop item buys that ID.
                Building building = game.BaseBuildings.First(b => b.Unlocked && b.RequiredFarmLevel == 0 && b.DoesGive(need.give));
                ShopPanelButton item = items.First(i => i.buildingToBuyID == building.ID);
                // A change of section adds a back step and an open step, a shared section neither:
                // if the coop and the food building share a category and water's differs, the list
                // runs open, buy coop, place, buy food, place, back, open, buy water, place.
                if (section != sectionButtons[building.Category])
                {
                    if (section != null)
                        steps.Add(Title(Step(TutorialStep.WaitForType.ShopTitlePress, "Press the shop's title to go back to its sections."), shopTitleButton));
                    section = sectionButtons[building.Category];
                    steps.Add(ShopPress(Step(TutorialStep.WaitForType.ShopButtonPress, "Open the " + building.Category + " section."), section));
                }
                steps.Add(ShopPress(Step(TutorialStep.WaitForType.ShopButtonPress, string.Format(need.text, building.Name)), item));
                TutorialStep put = Step(TutorialStep.WaitForType.ConstructionButtonPress, "Drag it to a free spot on your farm, then press Place.");
                put.WaitForConstructionButton = place;
                put.WaitForButtonImage = place.GetComponent<Image>();
                // Move, Rotate and Place are the construction buttons this step turns on, so the
                // new building can be moved, turned and set down.
                put.EnableConstructionButtons = true;
                put.ConstructionButtonsToEnable = new[] { constructionButtons["MoveButton"], constructionButtons["RotateButton"], place };
                steps.Add(put);
            }
            // Closing the shop uses the title-press wait type too, pointed at the close button
            // instead of the title.
            steps.Add(Title(Step(TutorialStep.WaitForType.ShopTitlePress, "Great farm! Close the shop."), shopCloseButton));

            TutorialStep select = Step(TutorialStep.WaitForType.BuildingSelection, "Tap your incubator to select it.");
            select.WaitForBuildingGiveType = Building.GiveType.Incubation;
            steps.Add(select);
            steps.Add(Press(Step(TutorialStep.WaitForType.ButtonPress, "Open the egg shop."), ringEggShopButton));
            // This step waits on the egg panel's buy button, not on the normal egg button.
            TutorialStep egg = Step(TutorialStep.WaitForType.EggShopButtonPress, "Buy a normal egg: it goes into your incubator.");
            egg.WaitForEggButton = ui.EggPanelBuyButton;
            egg.WaitForButtonImage = ui.EggPanelBuyButton.GetComponent<Image>();
            steps.Add(egg);
            TutorialStep hatch = Step(TutorialStep.WaitForType.EggHatch, "Your egg is incubating! Once it's ready, tap the incubator and press Hatch.");
            // Only the hatch of a Normal egg ends this step, the rarity bought just before.
            hatch.WaitForEggRarity = Chicken.ChickenRarity.Normal;
            steps.Add(hatch);
            TutorialStep hello = Step(TutorialStep.WaitForType.None, "Say hello to chickenName! Her eggs fill the coop: tap it and sell them for cash.");
            // The text holds the word chickenName and the step is marked to use a chicken's name,
            // that of ID 0.
            hello.UseChickenName = true;
            hello.ChickenNameID = 0;
            steps.Add(hello);

            // Looking around: each unlocks as it's asked for
            steps.Add(Look(TutorialStep.PlayerInputType.Pan, "Drag the ground to look around your farm.",
                "Drag with one finger to look around your farm.", game.UnlockPanning));
            steps.Add(Look(TutorialStep.PlayerInputType.Zoom, "Scroll to zoom in and out.",
                "Pinch with two fingers to zoom in and out.", game.UnlockZooming));
            steps.Add(Step(TutorialStep.WaitForType.None, "That's the basics! Upgrade buildings, complete missions and grow your farm. Have fun!"));

            // The only section: it sits at index 0 of Sections, matching its SectionID, beside the
            // one SectionStorage.
            TutorialSection first = new TutorialSection { SectionTitle = "Your First Farm", SectionID = 0, Steps = steps.ToArray() };
            first.CurrentStep = first.Steps[0];
            first.StartEvent = new UnityEvent();
            first.EndEvent = new UnityEvent();
            // Panning and zooming were already unlocked by the Look steps' start events, so these
            // two calls repeat them; rotating is unlocked by nothing else here, only when the
            // section ends.
            first.EndEvent.AddListener(game.UnlockPanning);
            first.EndEvent.AddListener(game.UnlockZooming);
            first.EndEvent.AddListener(game.UnlockRotating);
            // No section follows it
            Play.Build.None(first, "NextConnectedSection");
            tutorial.Sections = new[] { first };
            tutorial.CurrentSection = first;
            tutorial.SectionsStorage = new[] { new SectionStorage() };
        }

        static TutorialStep Step(TutorialStep.WaitForType waitFor, string text)
        {
            // Both descriptions start as the same text (Look later replaces the phone one), and
            // the three enable lists are empty arrays rather than null.
            TutorialStep step = new TutorialStep
            {
                WaitFor = waitFor,
                StepDescription = text,
                PhoneStepDescription = text,
                NormalImageColor = White,
                ShopButtonsToEnable = new ShopPanelButton[0],
                ConstructionButtonsToEnable = new ConstructionButton[0],
                NormalButtonsToEnable = new Button[0],
            };
            // What a step doesn't wait for stays None
            Play.Build.None(step, "WaitForInput", "WaitForButton", "WaitForShopButton", "WaitForConstructionButton",
                "WaitForEggButton", "WaitForButtonImage", "WaitForShopTitle", "ShopTitleText");
            return step;
        }

        // A step waiting on the player's input, which its start unlocks
        static TutorialStep Look(TutorialStep.PlayerInputType input, string text, string phoneText, UnityAction unlock)
        {
            TutorialStep step = Step(TutorialStep.WaitForType.PlayerInput, text);
            step.PhoneStepDescription = phoneText;
            step.InputType = input;
            step.StartEvent = new UnityEvent();
            step.StartEvent.AddListener(unlock);
            return step;
        }

        static TutorialStep Press(TutorialStep step, Button button)
        {
            step.WaitForButton = button;
            // The button's Image is stored with it as WaitForButtonImage; ShopPress does the same
            // for a shop button.
            step.WaitForButtonImage = button.GetComponent<Image>();
            return step;
        }

        static TutorialStep ShopPress(TutorialStep step, ShopPanelButton button)
        {
            step.WaitForShopButton = button;
            step.WaitForButtonImage = button.GetComponent<Image>();
            return step;
        }

        static TutorialStep Title(TutorialStep step, ShopPanelTitleButton button)
        {
            step.WaitForShopTitle = button;
            // The title's text is the TextMeshProUGUI on the button's first child; GetChild(0)
            // throws if the button has no children.
            step.ShopTitleText = button.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            return step;
        }
    }
}
