using UnityEngine;

namespace Play
{
    // The chicken prefab: ChickenAI with its parts, as a template for Instantiate (ChickenHandler hatches and
    // loads chickens from it, AIManager.SpawnAI puts them on the farm). Pivot at the feet: it rests at y 0.
    public static class ChickenPrefab
    {
        // The actions a chicken may pick (state NameID, building kind, chance 0-100); Sleep is raised each night
        static readonly (string name, AIInteractionEnum building, float chance)[] ActionList =
        {
            ("Sleep", AIInteractionEnum.None, 0),
            ("Eat", AIInteractionEnum.Eat, 30),
            ("Drink", AIInteractionEnum.Drink, 30),
            ("Perch", AIInteractionEnum.Perch, 20),
            ("PlayInPond", AIInteractionEnum.PlayInPond, 20),
            ("PlayInPool", AIInteractionEnum.PlayInPool, 20),
            ("TakeBath", AIInteractionEnum.TakeBath, 15),
            ("JukeBox", AIInteractionEnum.JukeBox, 15),
            ("ArcadeCabinet", AIInteractionEnum.ArcadeCabinet, 15),
            ("Chess", AIInteractionEnum.Chess, 10),
            ("PlayInPark", AIInteractionEnum.PlayInPark, 20),
            ("FollowChicken", AIInteractionEnum.None, 15),
            ("TalkToChicken", AIInteractionEnum.None, 20),
            ("BiteChicken", AIInteractionEnum.None, 5),
        };

        public static ChickenAI Build()
        {
            GameObject root = Engine.Prefab("Chicken");
            root.layer = FarmWorld.ChickensLayer;
            Transform t = root.transform;

            // Children first (a prefab's parts are built under it before their components)
            GameObject group = Play.Build.Object("Group", t);
            group.layer = 13;   // the group triggers' own layer
            Transform wanderTarget = Play.Build.Object("WanderTarget", t).transform;
            GameObject feet = Play.Build.Object("Feet", t);
            feet.layer = FarmWorld.ChickenFeetLayer;
            Transform emoteHolder = Play.Build.Object("Emotes", t).transform;
            emoteHolder.localPosition = new Vector3(0, 1f, 0);
            GameObject[] emotes = new GameObject[7];
            for (int i = 0; i < emotes.Length; i++)
            {
                emotes[i] = Play.Build.Object(((EmoteType)i).ToString() + "Emote", emoteHolder);
                emotes[i].SetActive(false);
            }

            Rigidbody body = root.AddComponent<Rigidbody>();
            body.mass = 1;
            body.useGravity = true;

            // Solid body, centre raised so the feet are at the pivot
            BoxCollider box = root.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 0.3f, 0);
            box.size = new Vector3(0.5f, 0.6f, 0.5f);
            // The feet, out past the body at the bottom: a tap there is told from one on the body
            BoxCollider feetBox = feet.AddComponent<BoxCollider>();
            feetBox.center = new Vector3(0, 0.06f, 0);
            feetBox.size = new Vector3(0.8f, 0.12f, 0.8f);

            Animator animator = root.AddComponent<Animator>();
            animator.stateTags = new[] { new Animator.StateTag { parameter = "IsFlapping", tag = "Flap" } };

            AIStats stats = root.AddComponent<AIStats>();
            stats.currentSpeed = 1;
            stats.maxForce = 4;
            stats.timeToReachTargetSpeed = 1.25f;
            stats.maxAcceleration = 2;
            stats.slowDownDistance = 3.5f;
            stats.maxDstToBeAtLocation = 0.15f;
            stats.wanderRadius = 8;
            stats.rotationSpeed = 5;
            stats.jumpForce = 3;

            root.AddComponent<ChickenAnimatorController>().myAnimator = animator;

            ChickenEmoteHandler emoteHandler = root.AddComponent<ChickenEmoteHandler>();
            emoteHandler.emotes = emotes;
            emoteHandler.emoteTime = 2;
            emoteHandler.talkTurnTime = 1.5f;

            root.AddComponent<ChickenEventManager>();

            Actions actions = root.AddComponent<Actions>();
            actions.myActions = new ChickenAction[ActionList.Length];
            for (int i = 0; i < ActionList.Length; i++)
            {
                actions.myActions[i] = new ChickenAction();
                actions.myActions[i].variables.name = ActionList[i].name;
                actions.myActions[i].variables.objectReaquired = ActionList[i].building;
                actions.myActions[i].variables.chanceToHappen = ActionList[i].chance;
            }

            // The group trigger: other chickens and the buildings it touches
            SphereCollider groupTrigger = group.AddComponent<SphereCollider>();
            groupTrigger.isTrigger = true;
            groupTrigger.radius = 4;
            group.AddComponent<GroupManager>().groupTrigger = groupTrigger;

            ChickenAI ai = root.AddComponent<ChickenAI>();
            ai.groupTriggerCollider = groupTrigger;
            ai._timeToWait = 5;
            ai.maxTimeInState = 40;
            ai.minDstToMove = 1;
            ai.maxDstForBuildingPlaceEmote = 8;

            // Steering behaviours, summed in this order (priority) up to maxForce
            Steering<Sepperation>(root, true, 1).radius = 0.75f;
            AStarMovement aStar = Steering<AStarMovement>(root, true, 1);
            aStar._wanderTarget = wanderTarget;
            aStar.minTimeBetweenPathCalc = 1.5f;
            Steering<Arrive>(root, true, 1).minSpeed = 2;
            Steering<MatchVelocity>(root, false, 0.5f);
            Steering<Cohesion>(root, false, 0.5f).minDistance = 1;
            Steering<Allignment>(root, false, 0.5f);

            Play.Build.Wire(root);
            return ai;
        }

        static T Steering<T>(GameObject root, bool active, float weighting) where T : MovementBase<AIMovementBase>
        {
            T behaviour = root.AddComponent<T>();
            behaviour.isActive = active;
            behaviour.weighting = weighting;
            return behaviour;
        }
    }
}
