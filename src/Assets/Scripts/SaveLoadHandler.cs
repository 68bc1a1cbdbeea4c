/*
 * Saves and loads the game state as XML, alternating between two files in
 * Application.persistentDataPath so each write goes to the file that was not written last. Save
 * gathers data from the game's handlers into a UserData, serializes it and writes it to the
 * CurrentSave slot. CreateXML then records that slot as LastSuccessfulSave in PlayerPrefs and
 * swaps CurrentSave. Load reads the LastSuccessfulSave file; if the result fails IsBrokenSave, it
 * marks that slot as tried and RetryLoad switches to the other slot. A usable save is padded by
 * ParseLoadData and handed to GameController.LoadFromUserData. Saves come from autosave, quit,
 * pause and focus loss, and are dropped while loading, while the previous save panel is showing,
 * and in the first 8 seconds after a level load.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;

using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;

using Random = UnityEngine.Random;

public class SaveLoadHandler : MonoBehaviour {

	public GameController gameController;
    public ChickenHandler chickenHandler;
    public FarmBoundsHandler farmBoundsHandler;
    public TutorialHandler tutorialHandler;
    public AlertManager alertManager;
    public MissionsHandler missionsHandler;
    public WeatherHandler weatherHander;

    public GameObject SavePanel;
    public GameObject LoadPanel;
    public Animator LoadPanelAnimator;

    //Private variables
    bool _ShouldSave;
	bool _ShouldLoad;

	/// <summary>
	/// _FileName is slot 1 and _SecondFileName is slot 2. Start builds both names from the OS user
	/// name, so each system user gets their own pair of files.
	/// </summary>
	string _FileLocation, _FileName, _SecondFileName;

	bool _SwitchSave, _SwitchLoad;

	/// <summary>
	/// myData is reused from one save to the next, so arrays sized in an earlier save carry over.
	/// Load replaces it with the deserialized data.
	/// </summary>
	UserData myData;

    /// <summary>
    /// CurrentSave is the slot (1 or 2) the next save writes to. LastSuccessfulSave is the slot
    /// last written, which is the one Load reads. They mirror the PlayerPrefs keys CurrentSave and
    /// LastSave.
    /// </summary>
    public int CurrentSave;
    public int LastSuccessfulSave;

    /// <summary>
    /// These flags mark slots that failed IsBrokenSave during the current load attempt. RetryLoad
    /// uses them to pick the other slot and to give up when both have failed.
    /// </summary>
    bool _triedSaveOne;
    bool _triedSaveTwo;
	/// <summary>
	/// _data carries the XML text between steps: Save fills it before CreateXML writes it, and
	/// LoadXML fills it for Load and RetryLoad to deserialize.
	/// </summary>
	string _data;

    /// <summary>
    /// IsSaving blocks further saves until ShowSaveScreen clears it one second later. IsLoading
    /// blocks saves from the start of a load until ShowLoadScreen clears it after 1.5 seconds.
    /// </summary>
    public bool IsSaving;
    public bool IsLoading;

    public bool LoadAtStart;
    public bool SaveOnExit;
    public bool SaveOnPause;
    public bool SaveOnLossFocus;
    public bool AutoSave;

	[Tooltip ("Save every x seconds.")]
	public float AutoSaveTime;
	/// <summary>
	/// The Time.time at which Update next calls Save. Only a completed Save pushes it AutoSaveTime
	/// seconds ahead, so while Save keeps returning early, Update calls it again every frame.
	/// </summary>
	float actualAutoSaveTime;

    public DateTime currentDate;
    public DateTime oldDate;
    /// <summary>
    /// Real time elapsed between the loaded save's timeOfSave and the moment it was loaded.
    /// </summary>
    public TimeSpan dateDifference;

    /// <summary>
    /// Counts completed saves so the analytics event below goes out on every third one.
    /// </summary>
    int waitForSaveAmount = 0;

    // Use this for initialization
    void Start () {
        

        //FIRST IS THE 0, NOT THE FIRST LOAD
        ///////////////LOAD STUFF////////////////

        _FileLocation = Application.persistentDataPath;

        // Forced on here, whatever the inspector value is.
        SaveOnPause = true;


		//Init the PlayerPrefs vars
        if (!PlayerPrefs.HasKey("CurrentSave"))
            PlayerPrefs.SetInt("CurrentSave", 1);

        // Both slots default to 1, so on a fresh install the first save writes slot 1 and loading
        // looks at slot 1.
        if (!PlayerPrefs.HasKey("LastSave"))
            PlayerPrefs.SetInt("LastSave", 1);


        LastSuccessfulSave = PlayerPrefs.GetInt("LastSave");
		CurrentSave = PlayerPrefs.GetInt("CurrentSave");

		//Create our User data
		myData = new UserData();

		//Init the save file names
		_FileName = "SaveData"+System.Environment.UserName+".xml";
		_SecondFileName = "SecondSaveData"+System.Environment.UserName+".xml";

        //If we don't have a saved game, we need to init our first load bools
        if (!System.IO.File.Exists(Path.Combine(_FileLocation, _FileName)))
        {
            // When the slot-1 file does not exist, FirstLoad and FirstPlay are reset to 0, which
            // sends Start into the first-play setup below.
            if (!PlayerPrefs.HasKey("FirstLoad"))
            
                PlayerPrefs.SetInt("FirstLoad", 0);
            
            else
            
                PlayerPrefs.SetInt("FirstLoad", 0);
            

            if (!PlayerPrefs.HasKey("FirstPlay"))
            
                PlayerPrefs.SetInt("FirstPlay", 0);
            
            else
            
                PlayerPrefs.SetInt("FirstPlay", 0);
            
        }

        

        //Init actual autosave time
        if(AutoSave)
			actualAutoSaveTime = Time.time + AutoSaveTime;


        if (!PlayerPrefs.HasKey("FirstLoad"))
        {
            PlayerPrefs.SetInt("FirstLoad", 0); 
        } 

		// FirstLoad 0 means a new game. Missions, farm level and weather get their first-play
		// setup, the load panel is hidden, FirstLoad becomes 1, and Start returns before
		// LoadAtStart is checked.
		if ( PlayerPrefs.GetInt ("FirstLoad") == 0) {
            missionsHandler.FirstPlaySetUp();
            farmBoundsHandler.SetFarmLevelFirstLoad ();
            weatherHander.FirstPlaySetup();
            LoadPanel.SetActive(false);

            PlayerPrefs.SetInt ("FirstLoad", 1);
			return;
		}
		//Check if we want to load at start or not
		if (LoadAtStart)
        {
            // WaitToLoad shows the load panel and waits half a second before calling Load.
            StartCoroutine(WaitToLoad());
        }

            
	}

    // Update is called once per frame
    void Update()
    {
        

        if (AutoSave && Time.time > actualAutoSaveTime)
        {

            Save();

        }
    }

    //Save on exit
    public void OnApplicationQuit()
    {
        if(SaveOnExit)
            Save ();
    }

    //Save on pause
    public void OnApplicationPause(bool pause)
    {
        // Unity passes pause as true when the app is paused; resuming does not save.
        if(pause && SaveOnPause)
            Save ();
    }

    public void OnApplicationFocus(bool focus)
    {
        // Saves only when focus is lost, not when it comes back.
        if (!focus && SaveOnLossFocus)
        {
            Save();
        }
    }

    //Decodes a UTF8 byte array to a string
    string UTF8ByteArrayToString(byte[] characters)
	{

		UTF8Encoding encoding = new UTF8Encoding();
		return encoding.GetString(characters);
	}

	//Encodes a string to a UTF8 byte array
	byte[] StringToUTF8ByteArray(string pXmlString)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		return encoding.GetBytes(pXmlString);
	}

	//Serializes complex XML objects
	string SerializeObject(object pObject)
	{
		MemoryStream memoryStream = new MemoryStream();
		// The serializer is built for UserData, so pObject must be a UserData.
		XmlSerializer xs = new XmlSerializer(typeof(UserData));
		System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, Encoding.UTF8);
		xs.Serialize(xmlTextWriter, pObject);
		memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
		return UTF8ByteArrayToString(memoryStream.ToArray());
	}

	//Deserializes complex XML objects
	object DeserializeObject(string pXmlizedString)
	{
		XmlSerializer xs = new XmlSerializer(typeof(UserData));
		MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
		// With DTD processing prohibited and no resolver, the reader does not expand DTD entities
		// or fetch referenced resources.
		XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
		try
		{
			// XmlSerializer reports malformed XML as InvalidOperationException. Any other
			// exception type is not caught and reaches the caller.
			return xs.Deserialize(XmlReader.Create(memoryStream, readerSettings));
		}
		catch (InvalidOperationException)
		{
			//A cut off or garbled file is a broken save (IsBrokenSave), the other one gets loaded
			return null;
		}
	}
		
	//Creates the saving file
	void CreateXML()
	{
		StreamWriter writer;
		FileInfo t;

        // Slot 1 maps to _FileName and slot 2 to _SecondFileName; no other value has a file.
        if (CurrentSave == 1)
        {
            t = new FileInfo(Path.Combine(_FileLocation, _FileName));
        }
        else if (CurrentSave == 2)
        {
            t = new FileInfo(Path.Combine(_FileLocation, _SecondFileName));
        }
        else
        {
            t = null;
        }

        if (!t.Exists)
		{
			writer = t.CreateText();
		}
		else
		{
			t.Delete();
			writer = t.CreateText();
		}
		writer.Write(_data);
		writer.Close();




        // The slot counts as successful only after the writer is closed. If the write throws,
        // LastSuccessfulSave and CurrentSave keep their old values.
        LastSuccessfulSave = CurrentSave;



        // Flip to the other slot. For example, after writing slot 1, LastSuccessfulSave is 1 and
        // the next save goes to slot 2, so the next write does not overwrite the file just
        // written.
        if(CurrentSave == 1)
        {
            CurrentSave = 2;
        }
        else if(CurrentSave == 2)
        {
            CurrentSave = 1;
        }

        // Stored so Start can read both slots next session.
        PlayerPrefs.SetInt("LastSave", LastSuccessfulSave);
        PlayerPrefs.SetInt("CurrentSave", CurrentSave);
    }

	//Loads our saving file
	void LoadXML()
	{
		StreamReader r = null;

        // Only the LastSuccessfulSave slot is read. If its file is missing, _data ends up empty
        // and the caller stops without trying the other slot.
        if (LastSuccessfulSave == 1 && File.Exists(Path.Combine(_FileLocation, _FileName)))
        {
            r = File.OpenText(Path.Combine(_FileLocation, _FileName));
        }else if(LastSuccessfulSave == 2 && File.Exists(Path.Combine(_FileLocation, _SecondFileName)))
        {
            r = File.OpenText(Path.Combine(_FileLocation, _SecondFileName));
        }
        
		//A save file never written reads as an empty one
		if (r == null)
		{
			_data = string.Empty;
			return;
		}
		string _info = r.ReadToEnd();
		r.Close();
		_data = _info;
	}

	//Grabs the relevant data we want from buildings and puts it into saveable format
	void BuildingsToSaveData(Building[] buildings)
	{
		// The array is reallocated when it is missing, shorter than buildings or empty; a longer
		// array from an earlier save is kept. For example, 5 stored entries and 3 buildings keeps
		// 5 entries, of which only the first 3 are refreshed.
		if(myData.iUser.buildingsData == null)
		{
			myData.iUser.buildingsData = new BuildingSave[buildings.Length];
		}
		if(myData.iUser.buildingsData.Length < buildings.Length)
		{
			myData.iUser.buildingsData = new BuildingSave[buildings.Length];
		}
		if(myData.iUser.buildingsData.Length <= 0)
		{
			myData.iUser.buildingsData = new BuildingSave[buildings.Length];
		}

		for(int i = 0; i < buildings.Length; i++)
		{
			// For a building whose ID is -1, only ID -1 is written and GrabBuildingData is not
			// called.
			if(buildings[i].ID != -1)
			{
				if(myData.iUser.buildingsData[i] == null)
					myData.iUser.buildingsData[i] = new BuildingSave();
				myData.iUser.buildingsData[i].GrabBuildingData(buildings[i]);
			}
			else
			{
				if(myData.iUser.buildingsData[i] == null)
					myData.iUser.buildingsData[i] = new BuildingSave();
				myData.iUser.buildingsData[i].ID = -1;
			}
		}
	}

	//Grabs the chicken data from every chicken currently owned
	void ChickensToSaveData(Chicken[] chickens)
	{
		// Sized like buildingsData: allocated when missing or shorter than chickens, and kept when
		// longer.
		if(myData.iUser.chickenData == null)
		{
			myData.iUser.chickenData = new ChickenSave[chickens.Length];
		}
		if(myData.iUser.chickenData.Length < chickens.Length)
		{
			myData.iUser.chickenData = new ChickenSave[chickens.Length];
		}
		for(int i = 0; i < chickens.Length; i++)
		{
			// An unassigned chicken is stored with IsAssigned false and ID -1 instead of its data.
			// GrabChickensAssignedToCoop counts only entries with IsAssigned set.
			if(chickens[i].isAssigned)
			{
			if(myData.iUser.chickenData[i] == null)
					myData.iUser.chickenData[i] = new ChickenSave();
				myData.iUser.chickenData[i].GrabChickenData(chickens[i]);
			}
			else
			{
				if(myData.iUser.chickenData[i] == null)
					myData.iUser.chickenData[i] = new ChickenSave();
				myData.iUser.chickenData[i].IsAssigned = false;
				myData.iUser.chickenData[i].ID = -1;

			}
		}
	}

	//Pads and fixes the loaded data so it matches the current game data
	void ParseLoadData(UserData data)
	{
		// A save with fewer base buildings than the game has gets its missing tail from
		// gameController.BaseBuildings, so indexes line up. For example, 10 saved and 12 current
		// keeps the saved 10 and appends current entries 10 and 11. A longer saved array is left
		// as it is.
		if(data.iUser.baseBuildingsData.Length < gameController.BaseBuildings.Length)
		{
			Building[] newAssignedSaveBuildings = new Building[gameController.BaseBuildings.Length];
			for(int i = 0; i < newAssignedSaveBuildings.Length; i ++)
			{
				if(i < data.iUser.baseBuildingsData.Length)
				{
					newAssignedSaveBuildings[i] = data.iUser.baseBuildingsData[i];
				}
				else
				{
					newAssignedSaveBuildings[i] = gameController.BaseBuildings[i];
				}
			}

			data.iUser.baseBuildingsData = newAssignedSaveBuildings;
		}
		for(int i = 0; i < data.iUser.baseBuildingsData.Length; i++)
		{
			// A locked building with a positive RequiredFarmLevel is unlocked once the saved farm
			// level reaches it; for example, level 3 unlocks entries requiring 1 to 3. Entries
			// with RequiredFarmLevel 0 are left alone here.
			if(data.iUser.baseBuildingsData[i].RequiredFarmLevel > 0 && 
				!data.iUser.baseBuildingsData[i].Unlocked && data.iUser.farmBoundsLevel >= data.iUser.baseBuildingsData[i].RequiredFarmLevel)
			{
				
				data.iUser.baseBuildingsData[i].Unlocked = true;
			}
		}

		// Eggs get the same tail padding, and a missing array is replaced by the handler's current
		// one.
		if(data.iUser.incubatingEggs != null)
		{
            if (data.iUser.incubatingEggs.Length < chickenHandler.IncubatingEggs.Length)
            {
                Egg[] newIncubatingEggs = new Egg[chickenHandler.IncubatingEggs.Length];
                for (int i = 0; i < newIncubatingEggs.Length; i++)
                {
                    if (i < data.iUser.incubatingEggs.Length)
                    {
                        newIncubatingEggs[i] = data.iUser.incubatingEggs[i];
                    }
                    else
                    {
                        newIncubatingEggs[i] = chickenHandler.IncubatingEggs[i];
                    }
                }

                data.iUser.incubatingEggs = newIncubatingEggs;
            }
        }
        else
            data.iUser.incubatingEggs = chickenHandler.IncubatingEggs;

        if (data.iUser.tutorialSections != null)
        {
       

            // Unlike the arrays above, tutorialSections is always rebuilt at the handler's length.
            // A longer saved array is cut down to it, and a shorter one is padded from it.
            SectionStorage[] tutorialSections = new SectionStorage[tutorialHandler.SectionsStorage.Length];
            for (int i = 0; i < tutorialSections.Length; i++)
            {
                if (i < data.iUser.tutorialSections.Length)
                {
                    tutorialSections[i] = data.iUser.tutorialSections[i];
                }
                else
                {
                    tutorialSections[i] = tutorialHandler.SectionsStorage[i];
                }
            }

            data.iUser.tutorialSections = tutorialSections;
        }
        else
            data.iUser.tutorialSections = tutorialHandler.SectionsStorage;


        if (data.iUser.alertSaves != null)
        {


            // Alerts follow the same cut-or-pad rule as tutorial sections.
            AlertSave[] alertSaves = new AlertSave[alertManager.AlertSaves.Length];
            for (int i = 0; i < alertSaves.Length; i++)
            {
                if (i < data.iUser.alertSaves.Length)
                {
                    alertSaves[i] = data.iUser.alertSaves[i];
                }
                else
                {
                    alertSaves[i] = alertManager.AlertSaves[i];
                }
            }

            data.iUser.alertSaves = alertSaves;
        }
        else
            data.iUser.alertSaves = alertManager.AlertSaves;



        // A zero timeOfSave is replaced with now, so the elapsed time Load computes comes out near
        // zero.
        if (data.iUser.timeOfSave == 0)
        {
            currentDate = System.DateTime.Now;
            data.iUser.timeOfSave = currentDate.ToBinary();
        }

        if (data.iUser.missionSaves == null)
        {
            data.iUser.missionSaves = missionsHandler.MissionSaves;
        }
        else
        {
            // An empty saved mission array is treated the same as a missing one.
            if (data.iUser.missionSaves.Length <= 0)
                data.iUser.missionSaves = missionsHandler.MissionSaves;

            if (data.iUser.missionSaves.Length < missionsHandler.MissionSaves.Length)
            {
                MissionSave[] newMissionSaves = new MissionSave[missionsHandler.MissionSaves.Length];

                for (int i = 0; i < newMissionSaves.Length; i++)
                {
                    if(i < data.iUser.missionSaves.Length)
                    {
                        newMissionSaves[i] = data.iUser.missionSaves[i];
                    }
                    else
                    {
                        newMissionSaves[i] = missionsHandler.MissionSaves[i];
                    }
                }

                data.iUser.missionSaves = newMissionSaves;
            }

            // The completed count is recomputed from the Completed flags and replaces the stored
            // value when they differ; for example, 4 flags set and a stored 3 gives 4.
            int completedMissions = 0;
            for (int i = 0; i < data.iUser.missionSaves.Length; i++)
            {
                if (data.iUser.missionSaves[i].Completed)
                {
                    completedMissions++;
                }
            }
            
            if (data.iUser.completedMissions != completedMissions)
            {
                data.iUser.completedMissions = completedMissions;
            }
        }


    }

	//Grabs the amount of chickens assigned to a coop to load the right data
	int GrabChickensAssignedToCoop(UserData data, int CoopID)
	{
		// chickenData must be non-null with no null entries; ChickensToSaveData fills every index
		// it allocates.
		int chickensAssigned = 0;

		for(int i = 0; i < data.iUser.chickenData.Length; i++)
		{
			if(data.iUser.chickenData[i].IsAssigned && 
					data.iUser.chickenData[i].CoopID == CoopID)
			{
				chickensAssigned++;
			}
		}

		return chickensAssigned;
	}

    IEnumerator ShowSaveScreen()
    {
        // The panel shows for one second. IsSaving is cleared only when it hides, so saves
        // requested in the meantime are dropped.
        SavePanel.SetActive(true);
        yield return new WaitForSeconds(1f);
        SavePanel.SetActive(false);
        IsSaving = false;
        
    }

    IEnumerator ShowLoadScreen()
    {
        LoadPanel.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        // After 1.5 seconds the animator gets FinishLoad and saves are allowed again; the panel
        // itself is not deactivated here.
        LoadPanelAnimator.SetTrigger("FinishLoad");
        IsLoading = false;
        
    }

    IEnumerator WaitToLoad()
    {
        LoadPanel.SetActive(true);
        yield return new WaitForSeconds(.5f);
        Load();

    }

    //Saving
    public void Save()
    {
        if (IsLoading)
            return;

        if (IsSaving)
            return;

        // Requests in the first 8 seconds after the level loads are dropped without moving the
        // autosave deadline.
        if(Time.timeSinceLevelLoad < 8f)
        {
            return;
        }

        // Set before any work is done and cleared by ShowSaveScreen after one second, not when the
        // write finishes.
        IsSaving = true;


        

        waitForSaveAmount++;

        StartCoroutine(ShowSaveScreen());

        //Assign base variables

        myData.iUser.baseBuildingsData = gameController.BaseBuildings;

        BuildingsToSaveData(gameController.Buildings);


        myData.iUser.incubatingEggs = chickenHandler.IncubatingEggs;

        // Each active egg records its hatch time through SaveHatchTime before serialization.
        for (int i = 0; i < myData.iUser.incubatingEggs.Length; i++)
        {
            if (myData.iUser.incubatingEggs[i].IsActive)
            {
                myData.iUser.incubatingEggs[i].SaveHatchTime();
            }
        }

        // AvaliableNames is copied element by element into a plain string array for the XML data.
        myData.iUser.avaliableNamesArray = new string[chickenHandler.AvaliableNames.Count];

        for (int j = 0; j < chickenHandler.AvaliableNames.Count; j++)
        {
            myData.iUser.avaliableNamesArray[j] = chickenHandler.AvaliableNames[j];
        }

        //Store every chicken's current position, and whether it is inside a coop (inactive in the scene)
        for (int i = AIManager.allAIInScene.Count, j = 0; j < i; j++)
        {
            AIManager.allAIInScene[j].ThisChicken.SavePosition = new Vector3Class();
            AIManager.allAIInScene[j].ThisChicken.SavePosition.SetVector(AIManager.allAIInScene[j].transform.position);
            if (!AIManager.allAIInScene[j].gameObject.activeInHierarchy)
            {

                AIManager.allAIInScene[j].ThisChicken.isInCoop = true;
            }
            else
            {


                AIManager.allAIInScene[j].ThisChicken.isInCoop = false;
            }


        }


        ChickensToSaveData(chickenHandler.Chickens);


        myData.iUser.chickenNormalAmountData = chickenHandler.ChickenAmountNormal;
        myData.iUser.chickenRareAmountData = chickenHandler.ChickenAmountRare;
        myData.iUser.chickenGoldenAmountData = chickenHandler.ChickenAmountGolden;

        myData.iUser.farmBoundsLevel = farmBoundsHandler.CurrentFarmLevel;

        myData.iUser.currentCashData = gameController.CurrentCash;

        myData.iUser.tutorialSections = tutorialHandler.SectionsStorage;

        //Saving the alerts to a list.
        alertManager.SaveAlerts();
        myData.iUser.alertSaves = alertManager.AlertSaves;

        myData.iUser.farmName = gameController.uiHandler.FarmNameInputField.text;

        // DateTime.ToBinary keeps the local-time kind, so Load's FromBinary restores the same
        // moment.
        currentDate = System.DateTime.Now;

        myData.iUser.timeOfSave = currentDate.ToBinary();

        myData.iUser.totalEggsSold = gameController.TotalEggsSold;


        myData.iUser.totalMaxUpgrades = gameController.TotalMaxUpgrades;

        myData.iUser.missionSaves = missionsHandler.MissionSaves;

        myData.iUser.completedMissions = missionsHandler.CompletedMissionAmount;

        myData.iUser.totalDays = gameController.TotalDays;
        myData.iUser.currentWeather = weatherHander.CurrentWeather;
        myData.iUser.currentForecast = weatherHander.CurrentForecast;

        //Unity Analytics Save Tracking
        if (waitForSaveAmount >= 3)
        {
            // The event's chicken total is the sum of the three rarity counts, for example 5
            // normal + 2 rare + 1 golden gives 8.
            int totalchickens = myData.iUser.chickenNormalAmountData + myData.iUser.chickenRareAmountData + myData.iUser.chickenGoldenAmountData;
            
            UnityEngine.Analytics.AnalyticsEvent.Custom("save_data", new Dictionary<string, object>
            {
                { "total_days", myData.iUser.totalDays },
                { "current_cash", myData.iUser.currentCashData },
                { "current_happiness", (gameController.CurrentOverallHappiness) },
                { "current_eggworth", gameController.EggWorth },
                { "total_eggs", myData.iUser.totalEggsSold },
                { "total_chickens", totalchickens},
                { "farm_level", myData.iUser.farmBoundsLevel},
                 { "missions_completed", missionsHandler.CompletedMissionAmount},
           });

            waitForSaveAmount = 0;
        }

        // Serialization runs only after every field is filled. CreateXML then writes _data to the
        // CurrentSave slot and flips the slot.
        _data = SerializeObject(myData);

        Debug.Log("Saving to save " + CurrentSave);

        // If CreateXML throws, the autosave deadline below is not moved.
        CreateXML();

		//Init actual autosave time
		actualAutoSaveTime = Time.time + AutoSaveTime;
    }

	//Loading
	public void Load()
	{
        // Once the game controller reports loading finished, further Load calls do nothing.
        if (gameController.finishedLoading)
            return;

        IsLoading = true;

        // The load screen starts before reading, and it clears IsLoading after 1.5 seconds
        // whatever the outcome.
        StartCoroutine(ShowLoadScreen());

		LoadXML();

		// Empty _data (no file for the slot) skips loading and leaves the game state as it is.
		if (_data.ToString() != string.Empty)
		{
			// Deserialize the item.
			myData = (UserData)DeserializeObject(_data) ?? new UserData();

            // A failing save marks its slot as tried and hands over to RetryLoad. For example, a
            // broken slot 1 sets _triedSaveOne, and RetryLoad then reads slot 2.
            if (IsBrokenSave(myData))
            {
                Debug.Log("Save" + LastSuccessfulSave + "is BORKED");
                if (LastSuccessfulSave == 1)
                { 
                    _triedSaveOne = true;
                }
                if(LastSuccessfulSave == 2)
                {
                    _triedSaveTwo = true;
                }
                RetryLoad();
                return;
            }

            Debug.Log("Loading from save " + CurrentSave);

            // Pads the loaded arrays to the current game sizes before GameController uses them.
            ParseLoadData(myData);


            currentDate = System.DateTime.Now;
            oldDate = System.DateTime.FromBinary(myData.iUser.timeOfSave);
            dateDifference = currentDate.Subtract(oldDate);


            // Reset after a good load, so a later failure starts with both slots untried.
            _triedSaveOne = false;
            _triedSaveTwo = false;

            gameController.LoadFromUserData(myData);
        }       
	}

    //A save is corrupted, so we try loading the other save file
    public void RetryLoad()
    {
        if (gameController.finishedLoading)
            return;

        IsLoading = true;

        // The flags pick the slot: having tried slot 1 moves to 2, and having tried slot 2 moves
        // to 1. With both set, the slot ends as 1 and the method gives up.
        if (_triedSaveOne)
        {
            LastSuccessfulSave = 2;
        }

        if (_triedSaveTwo)
        {
            LastSuccessfulSave = 1;
        }

        if(_triedSaveOne && _triedSaveTwo)
        {
            Debug.LogError("Both saves are broken!!!");
            return;
        }
        

        // Each pass marks the slot it read and calls itself again, so at most two reads happen
        // before the both-broken exit. A missing file ends the retry through the empty check.
        LoadXML();

        if (_data.ToString() != string.Empty)
        {
            // Deserialize the item.
            myData = (UserData)DeserializeObject(_data) ?? new UserData();

            if (IsBrokenSave(myData))
            {
                if (LastSuccessfulSave == 1)
                {
                    _triedSaveOne = true;
                }
                if (LastSuccessfulSave == 2)
                {
                    _triedSaveTwo = true;
                }
                RetryLoad();
                return;
            }

            Debug.Log("Retried load, successfully loaded Save" + LastSuccessfulSave);


            ParseLoadData(myData);


            currentDate = System.DateTime.Now;
            oldDate = System.DateTime.FromBinary(myData.iUser.timeOfSave);
            dateDifference = currentDate.Subtract(oldDate);


            _triedSaveOne = false;
            _triedSaveTwo = false;

            gameController.LoadFromUserData(myData);
        }
    }

    /// <summary>
    /// Used by Load and RetryLoad right after deserializing; any true result sends them to the
    /// other slot.
    /// </summary>
    public bool IsBrokenSave(UserData saveData)
    {
        
        if(saveData == null)
        {
            return true;
        }

        // Null is checked before Length because an empty UserData, which replaces a failed parse,
        // leaves both arrays null.
        if(saveData.iUser.buildingsData == null)
        {
            return true;
        }

        if(saveData.iUser.buildingsData.Length == 0)
        {
            return true;
        }

        if(saveData.iUser.chickenData == null)
        {
            return true;
        }

        if(saveData.iUser.chickenData.Length == 0)
        {
            return true;
        }

        // A new game sets these amounts, so if the cash and all chicken amounts
        // are still at their starting values, it's probably a broken save.
        if (saveData.iUser.currentCashData == 1000 
            && saveData.iUser.chickenNormalAmountData == 0 
            && saveData.iUser.chickenRareAmountData == 0 
            && saveData.iUser.chickenGoldenAmountData == 0)
        {
            return true;
        }

        return false;
    }
}

/// <summary>
/// Root object passed to XmlSerializer; all saved state sits in the single public field iUser.
/// </summary>
public class UserData
{

	public struct Data
	{
		public Building[] baseBuildingsData;
		public BuildingSave[] buildingsData;

        public Egg[] incubatingEggs;
		public ChickenSave[] chickenData;

		public long currentCashData;

		public int chickenNormalAmountData;
		public int chickenRareAmountData;
		public int chickenGoldenAmountData;

		public int farmBoundsLevel;

        

        public SectionStorage[] tutorialSections;

        public string[] avaliableNamesArray;

        public AlertSave[] alertSaves;

        public string farmName;

        //Using binary to store the current time we quit the game
        public long timeOfSave;

        public int totalEggsSold;

        public int totalMaxUpgrades;



        public MissionSave[] missionSaves;
        /// <summary>
        /// When an older file has no element for one of these fields, XmlSerializer leaves it at
        /// its default, for example totalDays 0.
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        public int totalDays;

        //Weather
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        public int currentWeather;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        public WeatherProperties.Forecast currentForecast;

        /// <summary>
        /// A missing value reads as 0; ParseLoadData recounts it from missionSaves when those are
        /// present.
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public int completedMissions;


    }

	/// <summary>
	/// iUser is a struct field, so assignments like myData.iUser.x write straight into this
	/// object's copy.
	/// </summary>
	public Data iUser;

}
