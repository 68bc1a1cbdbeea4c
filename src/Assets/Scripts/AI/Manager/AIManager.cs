/*
 * Keeps static lists of the chickens on the farm, in coops and the legendary ones. Every script
 * reads and changes these lists through static methods. AddChickenToFarm and RemoveChickenFromFarm
 * keep the lists in step and raise the legendary events. Each frame Update watches WeatherHandler
 * for night: when night starts it sends some chickens to sleep, and while night lasts it calls
 * BeginNight on one chicken per frame. When it is not night, Update lets coop chickens back out
 * one at a time, spaced by timeBetween and limited by maxChooksOnFarm.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



public class AIManager : MonoBehaviour
{
    /// <summary>
    /// These lists are static, so they are shared by every AIManager. Awake empties all four. A
    /// chicken in a coop leaves activeOnFarm but stays in allAIInScene.
    /// </summary>
    public static List<ChickenAI> allAIInScene = new List<ChickenAI>();
    public static List<ChickenAI> activeOnFarm = new List<ChickenAI>();
    public static List<ChickenAI> inCoops = new List<ChickenAI>();
    public static List<LegendaryChickenAI> activeLegendary = new List<LegendaryChickenAI>();

    static Transform t;

    public delegate void LegendaryLeft(LegendaryChickenAI ai);
    public delegate void NewLegendary(LegendaryChickenAI ai);

    public static event NewLegendary NewLegendaryChicken;
    public static event LegendaryLeft LegendaryHasLeft;

    /// <summary>
    /// Starts at -1, so the first registered chicken gets 0. Awake does not reset it.
    /// </summary>
    static int currentIndex = -1;

    public bool isNight;

    private void Awake()
    {
        t = transform;

        //A farm loaded again in the same run: the last one's chickens are gone
        allAIInScene.Clear();
        activeOnFarm.Clear();
        inCoops.Clear();
        activeLegendary.Clear();
    }

    /// <summary>
    /// Returns the next running number for a chicken not yet in activeOnFarm. If the chicken is
    /// already there, it returns -1 and changes nothing. Example: three new chickens get 0, 1 and
    /// 2; adding the second again returns -1, and the next new one gets 3.
    /// </summary>
    public static int AddChickenToFarm(ChickenAI chicken)
    {
        if (!activeOnFarm.Contains(chicken))
        {
            activeOnFarm.Add(chicken);
            allAIInScene.Add(chicken);

            // The type check is exact, so only objects whose runtime type is LegendaryChickenAI
            // count as legendary. A new legendary is announced to subscribers. A new ordinary
            // chicken is instead told, through its own event manager, about each legendary already
            // present.
            if (chicken.GetType() == typeof(LegendaryChickenAI))
            {
                activeLegendary.Add(chicken as LegendaryChickenAI);
                if (NewLegendaryChicken != null)
                    NewLegendaryChicken((chicken as LegendaryChickenAI));
            }
            else
            {
                for (int i = 0; i < activeLegendary.Count; i++)
                {
                    chicken.eventManager.AIManager_NewLegendaryChicken(activeLegendary[i]);
                }
            }

            currentIndex += 1;

            return currentIndex;
        }
        return -1;

    }

    /// <summary>
    /// Chickens not in activeOnFarm are ignored. The leaving event fires only for a tracked
    /// legendary.
    /// </summary>
    public static void RemoveChickenFromFarm(ChickenAI chicken)
    {
        if (activeOnFarm.Contains(chicken))
        {
            activeOnFarm.Remove(chicken);
            allAIInScene.Remove(chicken);

            if (chicken.GetType() == typeof(LegendaryChickenAI) && activeLegendary.Contains(chicken as LegendaryChickenAI))
            {
                activeLegendary.Remove(chicken as LegendaryChickenAI);
                if (LegendaryHasLeft != null)
                    LegendaryHasLeft(chicken as LegendaryChickenAI);
            }

        }
    }

    /// <summary>
    /// Only farm chickens are forced into the state; chickens in coops are left untouched.
    /// </summary>
    public static void ForceChickensToState(IState theState)
    {
        for (int i = 0; i < activeOnFarm.Count; i++)
        {
            activeOnFarm[i].ForceState(theState);
        }
    }

    /// <summary>
    /// Deactivating the GameObject stops its Unity updates until ChickenExitCoop turns it back on.
    /// </summary>
    public static void ChickenEnterCoop(ChickenAI ai)
    {
        activeOnFarm.Remove(ai);
        inCoops.Add(ai);
        ai.gameObject.SetActive(false);


    }

    /// <summary>
    /// The object is reactivated before the ExitCoop state is set. Only after that is
    /// canChangeState set to true.
    /// </summary>
    public static void ChickenExitCoop(ChickenAI ai)
    {
        activeOnFarm.Add(ai);
        inCoops.Remove(ai);
        ai.gameObject.SetActive(true);
        ai.ChangeState(ExitCoop.instance);
        ai.canChangeState = true;
    }

    /// <summary>
    /// Works on a copy, so the shared list is unchanged. Returns null when the farm holds one
    /// chicken or none. The int overload of Random.Range excludes its upper bound, so the index is
    /// always valid.
    /// </summary>
    public static ChickenAI FindBuddy(ChickenAI requesting)
    {
        if (activeOnFarm.Count <= 1)
            return null;

        List<ChickenAI> _currentChickens = new List<ChickenAI>();

        _currentChickens.AddRange(activeOnFarm);

        _currentChickens.Remove(requesting);

        return _currentChickens[UnityEngine.Random.Range(0, _currentChickens.Count)];
    }

    public static Transform AIManagerTransform()
    {
        return t;
    }

    /// <summary>
    /// Sets startState and ThisChicken before registering the chicken, then returns the new
    /// GameObject.
    /// </summary>
    public static GameObject SpawnAI(Chicken thisChicken, ChickenAI chickenPrefab, BuildingInScene whatIncubator)
    {
        GameObject obj = Instantiate(chickenPrefab.gameObject, whatIncubator.chickenSpawnPoint.position, Quaternion.identity);

        var ai = obj.GetComponent<ChickenAI>();
        ai.startState = SpawnState.instance;
        ai.ThisChicken = thisChicken;
        AIManager.AddChickenToFarm(ai);

        return obj;


    }

    /// <summary>
    /// Returns null when the farm is empty.
    /// </summary>
    public static Transform GetRandomChicken()
    {
        if (activeOnFarm.Count <= 0)
            return null;

        return activeOnFarm[Random.Range(0, activeOnFarm.Count)].transform;
    }

    /// <summary>
    /// Index into activeOnFarm for the one-per-frame BeginNight pass. It resets to 0 when night
    /// starts.
    /// </summary>
    int tempIndex = 0;

    public bool isMainMenu;
    void Update()
    {
        if (isMainMenu)
            return;

        // Reacts only to the change from not-night to night, so this block runs once per night.
        // Each farm chicken whose DiceRoll(50) succeeds switches to Sleep.
        if (!isNight && WeatherHandler.instance.AllWeather[WeatherHandler.instance.CurrentWeather].TimeOfDay == WeatherTimeOfDayProperties.Time.Night)
        {
            isNight = true;

            for (int i = 0; i < activeOnFarm.Count; i++)
            {
                if (activeOnFarm[i].DiceRoll(50))
                    activeOnFarm[i].ChangeState(Sleep.instance);
            }

            GlobalEventManager.instance.NightTime();

            tempIndex = 0;
        }
        else if(isNight)
        {
            // Checked on every night frame. On the first day frame it raises StopNight and clears
            // isNight, but the BeginNight step below still runs on that frame.
            if(WeatherHandler.instance.AllWeather[WeatherHandler.instance.CurrentWeather].TimeOfDay == WeatherTimeOfDayProperties.Time.Day)
            {
                GlobalEventManager.instance.StopNight();

                isNight = false;
            }


            //Chickens will be able to wake up individually, rather than all at the same time
            if(tempIndex< activeOnFarm.Count)
            {
                // Goes in list order, one chicken per frame, until tempIndex reaches the list's
                // current count.
                activeOnFarm[tempIndex].BeginNight();
                tempIndex++;
            }

            
        }

        // No chicken leaves a coop at night, when the coops are empty, or when the farm already
        // holds maxChooksOnFarm.
        if (activeOnFarm.Count >= maxChooksOnFarm || inCoops.Count <= 0 || isNight)
            return;

        // A value of 0 means no chicken has been released yet, so the first one leaves at once.
        // Example: after a release at 100 s, the next comes on the first frame past 102 s. Since
        // Add appends, inCoops[0] is the oldest entry still waiting.
        if (lastChookExit == 0 || TimeOfDay.TotalTimeInSeconds - lastChookExit > timeBetween)
        {
            ChickenExitCoop(inCoops[0]);
            lastChookExit = TimeOfDay.TotalTimeInSeconds;
        }
    }

    public int maxChooksOnFarm = 70;
    public float minimumSleepTime = 150;
    float lastChookExit;
    float timeBetween = 2f;
}
