using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    // The chickens live on a farm started through play: they wander, do the farm's activities, meet each
    // other, sleep, leave an unhappy farm, and answer the player's taps and the chicken menu.
    public class ChickenAITests
    {
        // The activities (each state is named as the building kind it goes to), one building each, on a level 2 farm
        // clear of the tutorial's four
        static readonly string[] Activities =
            { "Chess", "Perch", "PlayInPool", "PlayInPond", "Eat", "Drink", "TakeBath", "JukeBox", "ArcadeCabinet", "PlayInPark" };
        /// <summary>
        /// World x and z of each spot. Place must succeed at every one, so no two may overlap. The
        /// tutorial's incubator plus these three makes the four incubators NewFarm fills.
        /// </summary>
        static readonly (string name, float x, float z)[] Layout =
        {
            ("Incubator", 9, 4.5f), ("Incubator", 9, 1), ("Incubator", 9, -2), ("Coop", 12, -10), ("Feeder", -10, 0),
            ("Water Trough", -10, -4), ("Statue", -12, 12), ("Pond", -5, 12), ("Bird Bath", 2, 12), ("Jukebox", 7, 12),
            ("Pool", 13, 12), ("Park", -11, -11), ("Arcade Cabinet", -3, -12), ("Chess Table", 3, -12)
        };

        // A new game (tutorial played: 1 chicken), then through the game's own flows: cash to afford it all (set
        // directly), the farm raised twice by its button, the chess table unlocked as its mission reward does, the
        // Layout placed, four eggs bought into the incubators (as the egg shop's buy does) and hatched: 5 chickens.
        // The chickens' own conga and dance (every 120 s) are kept out, they take the wandering chickens away.
        static List<ChickenAI> NewFarm()
        {
            TestGame.NewGame();
            // Set before the upgrades and placements, so none of them is refused for cost.
            Farm.CurrentCash = 1000000;
            // Must come before the Layout is placed, since its spots are for the farm raised
            // twice.
            TestGame.Run("click FarmInfoButton", "click UpgradeFarmButton", "click UpgradeFarmButton", "click FarmInfoCloseButton");
            // The chess table has to be unlocked before Place can build it.
            Farm.UnlockBuilding(Farm.GrabBaseBuilding("Chess Table").ID);
            foreach ((string name, float x, float z) in Layout)
                Assert.NotNull(Place(name, x, z));
            // This includes the tutorial's incubator: four in all, so four eggs and, with the
            // tutorial's chicken, five chickens.
            List<BuildingInScene> incubators = Farm.inScene.Where(b => b.thisBuilding.DoesGive(Building.GiveType.Incubation)).ToList();
            foreach (BuildingInScene b in incubators)
            {
                // BuyNormalEgg buys into the selected building, so each incubator is selected
                // first.
                Farm.InfoRing.AssignBuildingAsSelected(b);
                ChickenHandler.instance.BuyNormalEgg();
            }
            Engine.Run(22.5f);
            foreach (BuildingInScene b in incubators)
            {
                Farm.InfoRing.AssignBuildingAsSelected(b);
                Farm.InfoRing.TappedHatchButton();
                Farm.InfoRing.HideHatchedEggInfo();
            }
            // Set only after hatching. 10000 s is far past the longest run any test here makes, so
            // no conga or dance starts on its own.
            GlobalEventManager.instance.TimeBetweenChickenEvents = 10000;
            Engine.Frame();
            // One from the tutorial plus four hatched.
            Assert.Equal(5, AIManager.activeOnFarm.Count);
            // A copy, so the test's list keeps all five while chickens later leave activeOnFarm
            // for their coops.
            return AIManager.activeOnFarm.ToList();
        }

        // As the shop's buy button (StartBuilding), a drag (MoveBuilding) and Place (TryPlacing) do, with the frames
        // the construction checkers need to look at the spot. Null if the spot is taken.
        static BuildingInScene Place(string name, float x, float z)
        {
            ConstructionHandler c = ConstructionHandler.instance;
            // Taken before placing, because the new building is read at this index. This relies on
            // a placed building going to the end of inScene.
            int count = Farm.inScene.Count;
            c.StartBuilding(Farm.GrabBaseBuilding(name).ID, true);
            c.MoveBuilding(new Vector3(x, 0, z));
            // Runs at least two frames and at most ten. It stops early once the spot reads as
            // placeable.
            for (int f = 0; f < 10 && (f < 2 || !c.CanPlace); f++)
                Engine.Frame();
            // If the spot is still blocked after ten frames, the building is given up and the
            // count check below gives null.
            if (!c.CanPlace)
                c.StopBuilding(true);
            c.TryPlacing();
            Engine.Frame();
            return Farm.inScene.Count > count ? Farm.inScene[count] : null;
        }

        /// <summary>
        /// First throws when the chicken has no action of that name, failing the test there.
        /// </summary>
        static ChickenAction Action(ChickenAI ai, string name) => ai.GetComponent<Actions>().myActions.First(a => a.variables.name == name);

        // What the manager sets for an action it wants done: the chicken picks it at its next stop
        static void Force(IEnumerable<ChickenAI> ais, string action, bool on = true)
        {
            // Turning on flags only the chickens wandering now. Turning off clears the flag on
            // every chicken, so none is left forced.
            foreach (ChickenAI a in ais.Where(a => !on || a.currentState == "Wander"))
                Action(a, action).forceAction = on;
        }

        // Frames until done() or the seconds are up; true if done
        static bool RunUntil(float seconds, Func<bool> done, Action everyFrame = null)
        {
            // done is checked only after a frame, so even a condition already true costs one
            // frame. The time limit goes by Time.time, whatever each frame's length.
            for (float end = Time.time + seconds; Time.time < end;)
            {
                // Runs before each frame, so what it sets is in force for that frame.
                everyFrame?.Invoke();
                Engine.Frame();
                if (done())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 0.3 above the chicken's root, so the tap lands on its body.
        /// </summary>
        static Vector3 Body(ChickenAI ai) => ai.transform.position + new Vector3(0, 0.3f, 0);

        // Low on the side that faces the camera, where the feet stand out past the body
        static Vector3 Feet(ChickenAI ai) => ai.transform.position - Level(Camera.main.transform.forward) * 0.38f + Vector3.up * 0.05f;

        // A direction made level, of length 1
        static Vector3 Level(Vector3 v) => new Vector3(v.x, 0, v.z).normalized;

        /// <summary>
        /// Distance in x and z only, so height (a perch, a jump board) doesn't count.
        /// </summary>
        static float Flat(Vector3 a, Vector3 b) => Vector2.Distance(new Vector2(a.x, a.z), new Vector2(b.x, b.z));

        #region what the chickens do

        [Fact]
        public void ChickensWanderAlongAStarPathsAndStayOnTheFarm()
        {
            List<ChickenAI> ais = NewFarm();
            Bounds farm = FarmBounds.farmBoudns;
            Dictionary<ChickenAI, Vector3> start = ais.ToDictionary(a => a, a => a.transform.position);
            HashSet<ChickenAI> onPath = new HashSet<ChickenAI>();
            HashSet<Vector3> spots = new HashSet<Vector3>();

            // The condition never holds, so all 30 s run and every frame is checked.
            RunUntil(30, () => false, () =>
            {
                foreach (ChickenAI a in ais.Where(a => a.currentState == "Wander"))
                {
                    // Only wandering chickens are held to the farm's bounds.
                    Assert.True(farm.Contains(a.transform.position), a.name + " left the farm at " + a.transform.position);
                    if (a.Movement.HasPath())
                        onPath.Add(a);
                    // The target is recorded even for a chicken with no path yet, so every spot
                    // picked is checked.
                    spots.Add(a.Movement.PathTarget().position);
                }
            });

            Assert.Empty(Engine.Exceptions);
            // Each chicken has to end more than 2 units (flat) from where it began.
            Assert.All(ais, a => Assert.True(Flat(start[a], a.transform.position) > 2f, a.name + " stood still"));
            // At least four of the five.
            Assert.True(onPath.Count >= 4, "few chickens walked an A* path: " + onPath.Count);
            Assert.All(spots, t => Assert.True(farm.Contains(t) && Grid.instance.NodeFromWorldPoint(t).walkable, "spot " + t));
        }

        [Fact]
        public void ChickensGoToEachActivitysBuildingDoItAndWanderAgain()
        {
            List<ChickenAI> ais = NewFarm();
            var doing = new Dictionary<ChickenAI, (string state, bool inIt)>();
            var didIt = new Dictionary<string, string>();
            var after = new Dictionary<string, string>();

            // Chess first, asked of every idle chicken: it needs a second one free and willing to play
            ChickenAI player = null;
            // Force is sent every frame because it flags only wandering chickens, and they come
            // back to Wander at different times.
            Assert.True(RunUntil(30, () => (player = ais.FirstOrDefault(a => a.currentState == "Chess" && a.MyGroup.isLeader)) != null,
                () => Force(ais, "Chess")), "no chess game began");
            // Cleared at once, or the other chickens would keep picking chess.
            Force(ais, "Chess", false);
            doing[player] = ("Chess", true);
            // Chess is the first activity and is already under way.
            Queue<string> todo = new Queue<string>(Activities.Skip(1));

            // Ends only when every activity has been handed out and each chicken doing one has
            // left it.
            RunUntil(200, () => todo.Count == 0 && doing.Count == 0, () =>
            {
                foreach (ChickenAI a in ais)
                {
                    // Each chicken takes one activity at a time, handed out while it wanders.
                    if (!doing.ContainsKey(a) && todo.Count > 0 && a.currentState == "Wander")
                        doing[a] = (todo.Dequeue(), false);
                    if (!doing.TryGetValue(a, out var d))
                        continue;
                    // Not in it yet: the chicken is flagged again every frame until the state
                    // matches, since Force flags only wandering chickens.
                    if (!d.inIt)
                    {
                        if (a.currentState == d.state)
                            doing[a] = (d.state, true);
                        else
                            Force(new[] { a }, d.state);
                        continue;
                    }
                    // It has left the activity. What it went to next is kept, and that must be
                    // Wander.
                    if (a.currentState != d.state)
                    {
                        after[d.state] = a.currentState;
                        doing.Remove(a);
                        continue;
                    }
                    BuildingInScene b = a.toGoTo;
                    AIInteractionEnum kind = Enum.Parse<AIInteractionEnum>(d.state);
                    // Skipped while its target isn't a building of this activity. A perch counts
                    // on any perchable building, such as the coop.
                    if (b == null || b.thisBuilding.aiHelperTyper != kind && !(kind == AIInteractionEnum.Perch && b.perchable))
                        continue;
                    // What shows it doing it: chess played in turns, up on the perch, on the pool's board, at the point
                    bool shows = d.state switch
                    {
                        "Chess" => a.isPerching && a.buddyChicken != null && a.buddyChicken.isPerching && a.chessCount >= 2,
                        "Perch" => a.isPerching && a.transform.position.y > 1f,
                        "PlayInPool" => a.transform.parent != null && a.transform.parent.name == "JumpBoard",
                        _ => a.currentPoint != null && Flat(a.transform.position, a.currentPoint.thisInteractionPoint) < 0.5f
                    };
                    if (shows)
                        didIt[d.state] = b.name;
                }
            });

            Assert.Empty(Engine.Exceptions);
            Assert.All(Activities, x => Assert.True(didIt.ContainsKey(x), x + " not done; done: " + string.Join(", ", didIt.Keys)));
            // An activity never left gives null here and fails.
            Assert.All(Activities, x => Assert.Equal("Wander", after.GetValueOrDefault(x)));
        }

        [Fact]
        public void ChickensFollowTalkBiteAndDoTheCongaAndTheDance()
        {
            List<ChickenAI> ais = NewFarm();
            foreach (string s in new[] { "FollowChicken", "TalkToChicken", "BiteChicken" })
            {
                // Asked of every idle chicken: one picks it at its next stop and asks another (which may be busy, or say no).
                // Seen: close behind the buddy leading it; both talking; the buddy bitten (it runs, the biter chases)
                bool seen = RunUntil(60, () => ais.Any(a => a.currentState == s && a.buddyChicken is ChickenAI b && (s == "FollowChicken"
                    ? b.MyGroup.isLeader && a.MyGroup.GetBuddy() == b && Flat(a.transform.position, b.transform.position) < 2f
                    : b.currentState == s && (s == "TalkToChicken" ? a.IsTalking() && b.IsTalking() : b.nipped))), () => Force(ais, s));
                // Cleared before the checks below, so no more chickens start it.
                Force(ais, s, false);
                Assert.True(seen, s + " never happened");
                if (s == "BiteChicken")
                {
                    // The biter is at its target (any spot counts) as its wait runs out: it lets go of its buddy unharmed
                    ChickenAI biter = ais.First(a => a.currentState == s && a.buddyChicken?.nipped == true);
                    // Kept so it can be restored below, and the later steps use the normal
                    // distance.
                    float near = biter.Movement.Stats.maxDstToBeAtLocation;
                    // With 100, any spot counts as reached.
                    biter.Movement.Stats.maxDstToBeAtLocation = 100;
                    Assert.True(RunUntil(10, () => biter.currentState != s));
                    biter.Movement.Stats.maxDstToBeAtLocation = near;
                    Assert.Empty(Engine.Exceptions);
                }
                // Every chicken has to be out of it within 40 s.
                Assert.True(RunUntil(40, () => ais.All(x => x.currentState != s)), s + " never ended");
            }

            // The chickens' own events, as GlobalEventManager starts them now and then: a conga line, then a dance
            Assert.True(RunUntil(30, () => ais.Count(a => a.currentState == "Wander") >= 3));
            // A 12 s event, so the check after 8 s falls inside it.
            Assert.True(CongaEvent.instance.BeginEvent(new EventData { eventTime = 12 }));
            Engine.Run(8);
            List<ChickenAI> conga = ais.Where(a => a.currentState == "Conga").ToList();
            Assert.True(conga.Count >= 3, "conga of " + conga.Count);
            ChickenAI head = conga.Single(a => a.MyGroup.isLeader);
            // Each chicken but the head follows one that is also in the line.
            Assert.All(conga.Where(a => a != head), a => Assert.Equal("Conga", a.buddyChicken.currentState));
            // Both the event and every chicken's Conga state must end.
            Assert.True(RunUntil(10, () => !CongaEvent.instance.IsActive() && ais.All(a => a.currentState != "Conga")));
            // Out of the line, nobody keeps following the one that was ahead of it
            Assert.All(conga, a => Assert.Null(a.buddyChicken));

            Assert.True(RunUntil(30, () => ais.Count(a => a.currentState == "Wander") >= 3));
            // A 20 s event. Up to 30 s are given for the dancers to get in place.
            Assert.True(ChickenDance.instance.BeginEvent(new EventData { eventTime = 20 }));
            Assert.True(RunUntil(30, () => ChickenDance.instance.dancing), "the dancers never got in place");
            List<ChickenAI> dancers = ais.Where(a => a.currentState == "DanceState").ToList();
            Assert.True(dancers.Count >= 3, "dance of " + dancers.Count);
            // Exactly one leader among the dancers.
            Assert.Single(dancers, a => a.MyGroup.isLeader);
            Assert.True(RunUntil(20, () => !ChickenDance.instance.IsActive() && ais.All(a => a.currentState != "DanceState")));

            // A bite with every buddy busy (held as the chicken menu holds one): it just wanders, with Wander's wait
            ChickenAI lone = null;
            Assert.True(RunUntil(30, () => (lone = ais.FirstOrDefault(a => a.currentState == "Wander")) != null));
            // Every other chicken is held busy, so no buddy is free.
            ais.Where(a => a != lone).ToList().ForEach(a => a.ChickieSelectedInMenu());
            lone.ChangeState("BiteChicken");
            // It is neither busy nor kept waiting long: under 3 s.
            Assert.True(!lone.IsBusy() && lone._timeToWait < 3f, "wait " + lone._timeToWait);
            // Released, so the other chickens are free again.
            ais.Where(a => a != lone).ToList().ForEach(a => a.ChickieDeSelectedInMenu());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NightSendsChickensToSleepDayLetsThemOutStuckOnesFlyStrayOnesComeBack()
        {
            List<ChickenAI> ais = NewFarm();
            // Evening, as the weather's clock gets there (its own way to set the phase)
            WeatherHandler.instance.LoadWeather(2, WeatherProperties.Forecast.Clear);
            // A tenth of a second for the evening to send chickens to Sleep.
            Engine.Run(0.1f);
            List<ChickenAI> sleepy = ais.Where(a => a.currentState == "Sleep").ToList();
            // Some of the five but not all at once, so the ones left are seen to follow or not.
            Assert.InRange(sleepy.Count, 1, ais.Count - 1);
            // In by their coop's door (the others may follow as the night raises their Sleep action)
            Assert.True(RunUntil(60, () => sleepy.All(a => AIManager.inCoops.Contains(a))), "in coops: " + AIManager.inCoops.Count);
            // A chicken in its coop is inactive and no longer counted on the farm.
            Assert.All(AIManager.inCoops, a => Assert.False(a.gameObject.activeSelf || AIManager.activeOnFarm.Contains(a)));

            WeatherHandler.instance.LoadWeather(0, WeatherProperties.Forecast.Clear);
            // All five are back, and none is still coming out.
            Assert.True(RunUntil(20, () => AIManager.activeOnFarm.Count == ais.Count && ais.All(a => a.currentState != "ExitCoop")));
            Assert.All(ais, a => Assert.True(a.gameObject.activeSelf && !a.ThisChicken.isInCoop));

            // Off the farm (pushed out, say): it flies back to the nearest open ground on it
            ChickenAI stray = ais[0];
            // Two units past the farm's edge on x.
            stray.transform.position = new Vector3(FarmBounds.farmBoudns.max.x + 2, 0, 0);
            Engine.Frame();
            // Read after the frame that notices it. An unchanged time after the next frame means
            // the state wasn't begun again.
            float sent = stray.lastStateChangeTime;
            Engine.Frame();
            Assert.True(stray.currentState == "OutOfBounds" && stray.gameObject.layer == Play.FarmWorld.FlyingChickensLayer, stray.currentState);
            // still out the next frame: the state is kept, not begun again
            Assert.Equal(sent, stray.lastStateChangeTime);
            Assert.True(RunUntil(20, () => stray.currentState == "Wander"));
            // Landed on the farm and back on the walking chickens' layer.
            Assert.True(FarmBounds.farmBoudns.Contains(stray.transform.position) && stray.gameObject.layer == Play.FarmWorld.ChickensLayer);

            // A coop built across a walking chicken's way: it runs into it, is stuck, and flies on (over buildings)
            ChickenAI stuck = null;
            Assert.True(RunUntil(60, () => stuck != null, () =>
            {
                foreach (ChickenAI a in ais.Where(a => a.currentState == "Wander" && a.Movement.HasPath() && !a.Movement.myRigidbody.isKinematic))
                {
                    Vector3 way = a.Movement.PathTarget().position - a.transform.position;
                    way.y = 0;
                    // Along an axis with no turn soon, so it meets the coop's side head on
                    Vector3 going = Level(a.Movement.myRigidbody.velocity);
                    // The chicken must be at least 5.5 units from its target. It must head within
                    // about 8 degrees of the x or z axis (a component of at least 0.99, as cos
                    // 8.1° ≈ 0.99). No look point may lie within 4 units ahead.
                    if (way.magnitude < 5.5f || Mathf.Max(Mathf.Abs(going.x), Mathf.Abs(going.z)) < 0.99f
                        || a.Movement.aStar.CurrentPath.lookPoints.Any(p => Flat(p, a.transform.position) < 4f && Vector3.Dot(p - a.transform.position, going) > 0))
                        continue;
                    // 2.6 units ahead of it, in its way.
                    Vector3 spot = a.transform.position + going * 2.6f;
                    if (Place("Coop", spot.x, spot.z) != null)
                        stuck = a;
                    // One try a frame, whether the coop went up or not.
                    return;
                }
            }), "no chicken walked far enough to build across its way");
            Assert.True(RunUntil(10, () => stuck.gameObject.layer == Play.FarmWorld.FlyingChickensLayer), stuck.name + " never took off");
            // Stuck, and flying without gravity.
            Assert.True(stuck.isStuck && !stuck.Movement.myRigidbody.useGravity);
            Assert.True(RunUntil(15, () => stuck.gameObject.layer == Play.FarmWorld.ChickensLayer && stuck.Movement.myRigidbody.useGravity), stuck.name + " never landed");
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AChickenOfAnUnhappyFarmWarnsThenLeavesThroughTheGate()
        {
            TestGame.NewGame();
            ChickenHandler handler = ChickenHandler.instance;
            // The tutorial's one chicken.
            ChickenAI ai = AIManager.activeOnFarm.Single();
            Chicken chicken = ai.ThisChicken;
            string about = null, left = null;
            handler.OnChickenAboutToLeave += n => about = n;
            handler.OnChickenLeft += n => left = n;

            // Food and water run out (what 8 minutes of draining does): two empty buildings, happiness falls to -10
            foreach (GiveClass give in Farm.inScene.SelectMany(b => b.thisBuilding.Gives).Where(g => g.DoesDrain))
                give.UsedAmount = 0;
            // One frame for the empty buildings to count: with both empty, happiness is at -10.
            Engine.Frame();
            Assert.Equal(-10, Farm.CurrentOverallHappiness);
            Assert.Equal(chicken.Name, about);
            Assert.Contains(AlertManager.instance.CurrentAlerts, a => a.AlertCondition == Alert.alertCondition.ChickenAboutToLeave);

            // A minute later it heads for the farm's gate and goes out through it
            Assert.True(RunUntil(65, () => ai.currentState == "LeaveFarm"));
            // It can no longer be turned from leaving, and it heads for one of the gate's points.
            Assert.True(!ai.canChangeState && Farm.GateHelper.points.Contains(ai.currentPoint));
            Assert.True(RunUntil(60, () => left != null));
            // It leaves within 2.5 units of the gate's point.
            Assert.True(Flat(ai.transform.position, ai.currentPoint.thisInteractionPoint) < 2.5f);
            // One more frame before its object is checked for null.
            Engine.Frame();

            // Gone: its object, its slot in the pool, its coop space and its name are free again
            Assert.Equal(chicken.Name, left);
            Assert.Contains(AlertManager.instance.CurrentAlerts, a => a.AlertCondition == Alert.alertCondition.ChickenLeft);
            // A destroyed chicken compares equal to null, so ai == null holds once it is gone.
            Assert.True(ai == null && AIManager.allAIInScene.Count == 0 && !chicken.isAssigned && handler.ChickenAmountTotal == 0);
            Assert.Contains(chicken.Name, handler.AvaliableNames);
            // The building with ID -1 is left out of the coop space count.
            Assert.Equal(0, Farm.Buildings.Where(b => b.ID != -1 && b.DoesGive(Building.GiveType.Space)).Sum(b => b.UsedAmountOf(Building.GiveType.Space)));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TappingAChickenShowsItsPopupAndTheMenuHoldsTheOnePicked()
        {
            TestGame.NewGame();
            ChickenAI ai = AIManager.activeOnFarm.Single();
            ChickenInfoPopup popup = Farm.ChickInfoPopup;
            // Waits until it is wandering on the ground, so Body's height matches where the camera
            // shows it.
            Assert.True(RunUntil(10, () => ai.currentState == "Wander" && ai.transform.position.y < 0.1f));

            // Where the camera shows its body
            TestGame.Run(Tap(Body(ai)));
            Assert.True(popup.ShowingInfoPopup);
            // The name and rarity texts are joined with one space.
            Assert.Equal(ai.ThisChicken.Name + " Normal Chook", popup.NameText.text + " " + popup.RarityText.text);
            // a second tap soon after: it stops and turns to the camera while its Interaction plays
            TestGame.Run(Tap(Body(ai)), "wait 0.5");
            Assert.True(ai.MyAnim.myAnimator.GetBool("Interaction"));
            // It must face the camera within about 18 degrees (cos 18.2° ≈ 0.95).
            Assert.True(Vector3.Dot(Level(ai.transform.forward), Level(Camera.main.transform.position - ai.transform.position)) > 0.95f);
            TestGame.Run("tap 5 5");
            Assert.False(popup.ShowingInfoPopup);

            // Held still while the menu shows it (longer than any state lasts), on the ground: not taken for stuck
            TestGame.Run("click ChickenMenuButton", "click ChickenList/ChickenItem(Clone)");
            Assert.Equal("SelectedInMenu", ai.currentState);
            Vector3 held = ai.transform.position;
            Engine.Run(45);
            Assert.Equal("SelectedInMenu", ai.currentState);
            // Moved less than 0.05 units, and on the walking layer, not the flying one.
            Assert.True(Flat(held, ai.transform.position) < 0.05f && ai.gameObject.layer == Play.FarmWorld.ChickensLayer);
            // in the menu, a tap on its body shows its love, one on its feet starts its dance
            TestGame.Run(Tap(Body(ai)), "wait 0.2");
            Assert.True(ai.GetComponent<ChickenEmoteHandler>().emotes[(int)EmoteType.Love].activeSelf);
            TestGame.Run(Tap(Feet(ai)));
            Assert.True(ai.MyAnim.myAnimator.GetBool("Dance"));
            TestGame.Run("click ChickenMenuCloseButton", "wait 0.2");
            Assert.Equal("Wander", ai.currentState);
            Assert.Empty(Engine.Exceptions);
        }

        #endregion

        #region rules

        [Fact]
        public void AnActionNeedingABuildingIsDroppedWithoutOneAndTheFavouriteWeighsFifteenMore()
        {
            // The tutorial's farm: a coop (perchable), a feeder, a water trough, an incubator; one chicken
            TestGame.NewGame();
            ChickenAI ai = AIManager.activeOnFarm.Single();
            Assert.True(RunUntil(10, () => ai.currentState == "Wander"));
            // None of these buildings is on the tutorial's farm.
            foreach (string s in new[] { "PlayInPond", "PlayInPool", "TakeBath", "JukeBox", "ArcadeCabinet", "PlayInPark", "Chess" })
            {
                ai.ChangeState(s);
                Assert.False(ai.IsBusy(), s + " went on without its building");
                Assert.Null(ai.currentPoint);
            }
            foreach (string s in new[] { "Eat", "Perch" })
            {
                ai.ChangeState(s);
                Assert.True(ai.IsBusy() && ai.currentPoint != null, s);
                Assert.True(ai.toGoTo.thisBuilding.aiHelperTyper == AIInteractionEnum.Eat || ai.toGoTo.perchable);
                // Back to Wander, so the next state starts from wandering.
                ai.ChangeState(Wander.instance);
            }
            // A perch spot with a second seat: either seat is given
            PerchInteractionHelper coop = (PerchInteractionHelper)Placed("Coop").myHelpers[0];
            // The parent of a free seat, so the new seat shares its perch.
            Transform perch = coop.availableParents.First(p => !p.beingUsed).transform.parent;
            // The second seat sits 0.5 units to the side.
            AIInteractionPoint second = Play.BuildingPrefabs.Point("ParentB", perch, new Vector3(0.5f, 0, 0));
            coop.availableParents.Add(second);
            // A hundred draws, so a random pick all but surely gives the new seat at least once.
            Assert.Contains(second, Enumerable.Range(0, 100).Select(i => AIInteractionManager.GetPoint(coop, ai)));

            // Its favourite activity (ChickenBio, any but none) gets +15 on the prefab's chance, the others keep theirs
            ChickenAction[] prefab = ChickenHandler.instance.ChickenPrefab.GetComponent<Actions>().myActions;
            ChickenAction[] mine = ai.GetComponent<Actions>().myActions;
            AIInteractionEnum fav = ai.myBio.favType;
            // The favourite must be some action's required building and not None.
            Assert.Contains(mine, a => a.variables.objectReaquired == fav && fav != AIInteractionEnum.None);
            // Actions are matched with the prefab's by index, so both lists must keep one order.
            for (int i = 0; i < mine.Length; i++)
                Assert.Equal(prefab[i].variables.chanceToHappen + (mine[i].variables.objectReaquired == fav ? 15 : 0), mine[i].variables.chanceToHappen);
        }

        [Fact]
        public void ActionsArePickedByTheirChanceButNeverTheSameTwiceInARow()
        {
            TestGame.NewGame();
            ChickenAI ai = AIManager.activeOnFarm.Single();
            Assert.True(RunUntil(10, () => ai.currentState == "Wander"));
            foreach (ChickenAction a in ai.GetComponent<Actions>().myActions)
                a.variables.chanceToHappen = 0;
            Action(ai, "Eat").variables.chanceToHappen = 100;

            // A stop rolls 45% to do something at all, then each action its own chance; the next frame shows the state
            int tries = 0;
            // At 45% a stop, 50 misses in a row happen about once in 10^13 tries (0.55^50).
            while (!ai.GetNextWanderLocation())
                Assert.True(++tries < 50);
            Engine.Frame();
            Assert.Equal("Eat", ai.currentState);
            ai.ChangeState(Wander.instance);
            // Eat is the only action with any chance, and it was the last one done.
            for (int i = 0; i < 30; i++)
                Assert.False(ai.GetNextWanderLocation(), "Eat picked twice in a row");

            // Now Drink can follow Eat.
            Action(ai, "Drink").variables.chanceToHappen = 100;
            for (tries = 0; !ai.GetNextWanderLocation();)
                Assert.True(++tries < 50);
            Engine.Frame();
            Assert.Equal("Drink", ai.currentState);
        }

        [Fact]
        public void WanderSpotsAreOpenGroundInsideTheFarm()
        {
            TestGame.NewGame();
            ChickenAI ai = AIManager.activeOnFarm.Single();
            Bounds farm = FarmBounds.farmBoudns;
            // From a corner of the farm and from against the coop's side, a hundred spots each
            foreach (Vector3 from in new[] { new Vector3(farm.max.x - 0.5f, 0, farm.max.z - 0.5f), new Vector3(3.2f, 0, -4.45f) })
            {
                // Half a unit in from the corner at the farm's far x and z.
                ai.transform.position = from;
                for (int i = 0; i < 100; i++)
                {
                    ai.Movement.MoveWanderTargetToRandomLocation();
                    Vector3 t = ai.Movement.PathTarget().position;
                    // Half a unit in from every edge of the farm.
                    Assert.True(Mathf.Abs(t.x) <= farm.extents.x - 0.5f && Mathf.Abs(t.z) <= farm.extents.z - 0.5f, "off the farm: " + t);
                    Assert.True(Grid.instance.NodeFromWorldPoint(t).walkable, "in a building: " + t);
                }
            }
        }

        [Fact]
        public void AChickenIsWarnedAtMinusTenKeptWhenHappinessComesBackAndNotSentAwayFromItsCoop()
        {
            TestGame.NewGame();
            ChickenHandler handler = ChickenHandler.instance;
            ChickenAI ai = AIManager.activeOnFarm.Single();
            int warnings = 0;
            handler.OnChickenAboutToLeave += n => warnings++;
            List<GiveClass> drains = Farm.inScene.SelectMany(b => b.thisBuilding.Gives).Where(g => g.DoesDrain).ToList();

            // One empty building: unhappy, not enough to leave
            drains[0].UsedAmount = 0;
            Engine.Run(2);
            // One empty building: happiness is below zero but above -10.
            Assert.InRange(Farm.CurrentOverallHappiness, -9, -1);
            Assert.Equal(0, warnings);

            // Both: -10, the warning; one refilled (the ring's Refill button) before the minute is up: it stays
            drains[1].UsedAmount = 0;
            // Within 30 s of both running empty, exactly one warning.
            Engine.Run(30);
            Assert.Equal(1, warnings);
            // The ring refills the selected building, so the empty one is selected first.
            Farm.InfoRing.AssignBuildingAsSelected(Farm.inScene.First(b => b.thisBuilding.Gives.Contains(drains[0])));
            Farm.InfoRing.RefillSelectedBuilding();
            // 70 s since the warning, past the minute after which it would leave.
            Engine.Run(40);
            Assert.True(Farm.CurrentOverallHappiness > handler.LeaveHappiness);
            Assert.NotEqual("LeaveFarm", ai.currentState);

            // In its coop it can't be sent away (nor rehomed from the chicken menu)
            ai.EnterCoop();
            // In its coop it is refused and stays assigned.
            Assert.False(handler.SendChickenAway(ai.ThisChicken));
            Assert.True(ai.ThisChicken.isAssigned);
            Assert.Empty(Engine.Exceptions);
        }

        #endregion
    }
}
