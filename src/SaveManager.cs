/*
 * Holds the game's SaveData in memory and mirrors it to one binary file under the persistent data
 * path. Awake loads it, creating and saving defaults when no file exists. Save writes the whole
 * object and also runs on pause and on quit. OnSaveData fires before each write, and OnNewData
 * fires whenever defaults replace the data.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

public static class GLOBALS
{
    public static readonly string PATH_SAVE_DATA = Application.persistentDataPath + "/playerData.dat";
}

public class SaveManager : SingletonSerialized<SaveManager>
{
    #region Data Members
    [Title("Save Data", "Contains all data from the game.")]
    public SaveData saveData;

    [HideInInspector]
    public UnityEvent OnSaveData = new UnityEvent();

    [HideInInspector]
    public UnityEvent OnNewData = new UnityEvent();
    #endregion

    #region Functions
    public void DefaultReset()
    {
        Delete();

        saveData = new SaveData();
        OnNewData.Invoke();
        Save();
    }

    protected override void Awake()
    {
        base.Awake();
        Load();
    }

    public void Save()
    {
        // Raised before serializing, so listeners can copy their state into saveData and have it
        // written in this same call.
        OnSaveData.Invoke();
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(GLOBALS.PATH_SAVE_DATA);
        bf.Serialize(file, saveData);
        file.Close();
    }

    public void Load()
    {
        if (File.Exists(GLOBALS.PATH_SAVE_DATA))
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The using block closes the file handle before the catch path copies and deletes
                // the file.
                using (FileStream file = File.Open(GLOBALS.PATH_SAVE_DATA, FileMode.Open))
                {
                    saveData = (SaveData)bf.Deserialize(file);
                }
            }
            catch
            {
                // The unreadable save is kept beside the fresh one, so the progress in it is not lost.
                File.Copy(GLOBALS.PATH_SAVE_DATA, GLOBALS.PATH_SAVE_DATA + ".bak", true);
                Delete();
                // Delete has just written a default file, so this Load normally reads that file
                // back.
                Load();
                Debug.LogError("Failed to load correctly, copying it to " + GLOBALS.PATH_SAVE_DATA + ".bak, deleting data and reloading");
            }
        }
        else
        {
            saveData = new SaveData();
            OnNewData.Invoke();
            Save();
        }
    }

    public void Delete()
    {
        if (File.Exists(GLOBALS.PATH_SAVE_DATA))
        {
            BinaryFormatter bf = new BinaryFormatter();
            File.Delete(GLOBALS.PATH_SAVE_DATA);
            // A default file replaces the old one rather than leaving no file, and saveData is
            // reset to match.
            FileStream file = File.Create(GLOBALS.PATH_SAVE_DATA);
            saveData = new SaveData();
            bf.Serialize(file, saveData);
            file.Close();
            OnNewData.Invoke();
        }
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    private void OnApplicationPause(bool status)
    {
        if (status)
            Save();
    }
    #endregion
}
