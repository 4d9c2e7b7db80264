/*
 * Keeps one persistent instance that builds the level list from the text assets under
 * Resources/Levels and loads or saves the player's progress. Awake keeps the first instance and
 * subscribes saving to the player-data-updated event. It then builds the fields before reading
 * progress. LoadField hands a field's XML to the Level scene through the static levelStringToLoad,
 * and the level-finished event marks the current level cleared. Progress goes to a JSON file on
 * desktop and to PlayerPrefs elsewhere.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

//stores the data for all the fields in a static library
public class FieldsData : MonoBehaviour
{
    public static string levelStringToLoad;
    public List<Field> fieldList { get; protected set; }

    /// <summary>
    /// Each Field is one level: fieldNumber is its position in the loaded list and xmlData its raw
    /// text. requiredLevels starts empty, which IsLevelUnlocked treats as unlocked.
    /// </summary>
    public class Field
    {
        public int fieldNumber { get; protected set; }
        public string xmlData { get; protected set; }

        public string fieldName;
        public Season season;
        public List<int> requiredLevels;
        public List<AnimalDirection> animalDirections;

        public Field(int fieldNumber, string xmlData)
        {
            this.fieldNumber = fieldNumber;
            this.xmlData = xmlData;
            this.requiredLevels = new List<int>();
        }
    }

    public static PlayerData playerData;

    public static FieldsData instance = null;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A second copy destroys its own object and returns before subscribing or loading
            // anything again.
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        EventsHandler.cbPlayerDataUpdated += SavePlayerData;

        CreateFieldLibrary();
        GetPlayerData();
    }

    private void OnDestroy()
    {
        EventsHandler.cbPlayerDataUpdated -= SavePlayerData;
    }

    //creates all the fields data and stores them in the fieldList
    private void CreateFieldLibrary()
    {
        fieldList = new List<Field>();

        TextAsset[] levelsXMLData = Resources.LoadAll<TextAsset>("Levels");

        // Index i becomes the field number, so numbering follows the order in which
        // Resources.LoadAll returns the assets.
        for (int i = 0; i < levelsXMLData.Length; i++)
        {
            Field tempField = new Field(i, levelsXMLData[i].text);
            tempField.fieldName = levelsXMLData[i].name;
            fieldList.Add(tempField);
        }
    }

    public void LoadField(int fieldNumber)
    {
        // A number past the last field, e.g. 10 with ten fields, goes to the ending scene instead
        // of a level.
        if(fieldList.Count > fieldNumber)
        {
            levelStringToLoad = fieldList[fieldNumber].xmlData;
            PlayerData.currentLevel = fieldNumber;
            PlayerData.currentLevel_Name = fieldList[fieldNumber].fieldName;
            NavigationController.instance.GoToScene("Level");
        }
        else
        {
            NavigationController.instance.GoToScene("EndingScene");
        }
    }

    private void Start()
    {
        EventsHandler.cbLevelFinished += () =>
        {
            int curLevel = PlayerData.currentLevel;
            playerData.SetLevelAsClear(curLevel);
        };
    }

    //this function verifies wether or not the level is unlocked
    public bool IsLevelUnlocked(int levelNumber)
    {
        // 1000 is tested before the range check, which it would otherwise fail with fewer than
        // 1001 fields; it counts as unlocked once the last field is cleared.
        if (levelNumber == 1000 && playerData.IsLevelCleared(fieldList.Count - 1))
        {
            return true;
        }

        if (levelNumber >= fieldList.Count || levelNumber < 0)
        {
            return false;
        }

        Field field = fieldList[levelNumber];

        if (field.requiredLevels.Count == 0 || playerData.IsLevelCleared(levelNumber))
        {
            return true;
        }

        //if atleast one required level is cleared, the level is unlocked
        foreach (int level in field.requiredLevels)
        {
            if (playerData.IsLevelCleared(level))
            {
                return true;
            }
        }

        return false;
    }

    public void GetPlayerData()
    {
        if (DeviceChange.device == Device.Desktop)
        {
            if (!Directory.Exists(Application.dataPath + "/Saves"))
            {
                Directory.CreateDirectory(Application.dataPath + "/Saves");
            }

            string path = Application.dataPath + "/Saves/Progress.json";

            //it will only load if the file has been saved in the save directory
            if (File.Exists(path))
            {
                string dataAsJson = File.ReadAllText(path);
                playerData = JsonUtility.FromJson<PlayerData>(dataAsJson);
            }
        }
        else
        {
            string dataAsJson = PlayerPrefs.GetString("PlayerData");
            playerData = JsonUtility.FromJson<PlayerData>(dataAsJson);
        }

        //if no data from previous games, create it
        if (playerData == null)
        {
            NewPlayerData();
        }
    }

    public void SavePlayerData(PlayerData PD)
    {
        if(DeviceChange.device == Device.Desktop)
        {
            if (!Directory.Exists(Application.dataPath + "/Saves"))
            {
                Directory.CreateDirectory(Application.dataPath + "/Saves");
            }

            string path = Application.dataPath + "/Saves/Progress.json";

            // File.CreateText creates the file or truncates an existing one, so each save replaces
            // the whole previous progress.
            StreamWriter writer = File.CreateText(path);
            writer.WriteLine(JsonUtility.ToJson(PD));
            writer.Close();
        }
        else
        {
            PlayerPrefs.SetString("PlayerData", JsonUtility.ToJson(PD));
        }
    }

    public void NewPlayerData()
    {
        playerData = new PlayerData();
        SavePlayerData(playerData);
    }
}
