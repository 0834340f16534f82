/*
 * Reads and writes PlayerData as JSON text in numbered files named SaveData<n>.data under
 * Application.persistentDataPath; each method builds the same path from the slot number.
 */
using System.IO;
using UnityEngine;

public static class SaveSystem
{
    public static void Save (SaveInformation saveinfo, int save)
    {
        string path = Application.persistentDataPath + "/SaveData" + save + ".data";

        PlayerData data = new PlayerData(saveinfo);

        File.WriteAllText(path, JsonUtility.ToJson(data));
        Debug.Log("Game Saved");
    }

    public static PlayerData LoadPlayer(int save)
    {
        string path = Application.persistentDataPath + "/SaveData" + save + ".data";
        Debug.Log(path);
        // A missing file logs an error and returns null, which callers must check for.
        if(File.Exists(path))
        {
            PlayerData data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));
            return data;
        }
        else
        {
            Debug.LogError("Save File not found in " + path);
            return null;
        }
    }

    public static void DeleteData(int save)
    {
        string path = Application.persistentDataPath + "/SaveData" + save + ".data";
        // File.Delete does not throw when the file is absent.
        File.Delete(path);
        Debug.Log("Save Deleted");
    }

    /// <summary>
    /// Lets callers test a slot before calling LoadPlayer, which would otherwise log an error and
    /// return null.
    /// </summary>
    public static bool FileExists(int save)
    {
        string path = Application.persistentDataPath + "/SaveData" + save + ".data";
        if (File.Exists(path))
        {
            return true;
        }
        return false;
    }
}
