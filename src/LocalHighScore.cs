/*
 * Keeps the local best score and username in a binary file under the persistent data path. Load
 * runs at Start and prefers the current format in playerInfo2.dat. If only the older
 * playerInfo.dat exists, Load reads it and immediately saves it in the current format.
 * CheckHighScore saves only a strictly higher score, and its result also signals when no username
 * is set yet.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Older save format, with an int score and an ID; it is only read in Load.
/// </summary>
[System.Serializable]
class Data
{
    public int score;
    public ulong ID;
    public string username;
    public int versionNumber;
}


/// <summary>
/// Current save format: the score is a long and there is no ID field.
/// </summary>
[System.Serializable]
class Data2
{
    public long score;
    public string username;
    public int versionNumber;
}


// Only the save data types may be read back from the save files.
class SaveDataBinder : SerializationBinder
{
    /// <summary>
    /// Types are matched by full type name alone; the assembly name is ignored.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(Data2).FullName)
        {
            return typeof(Data2);
        }

        if (typeName == typeof(Data).FullName)
        {
            return typeof(Data);
        }

        throw new SerializationException("Unexpected type in save data: " + typeName);
    }
}


public class LocalHighScore : MonoBehaviour
{
    [SerializeField] Text m_HighScoreText;

    long m_LocalHighScore;
    ulong m_HiddenUserID;
    string m_Username = string.Empty;
    int m_VersionNumber = 1;

    public long Score => m_LocalHighScore;

    public ulong UserID => m_HiddenUserID;

    public string UserName => m_Username;

    // Start is called before the first frame update
    void Start()
    {
        Load();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Returns true for a new high score, or when no username is stored. E.g. with 500 stored, a
    /// new 500 with a username set returns false and saves nothing.
    /// </summary>
    public bool CheckHighScore(long newScore)
    {
        if (newScore > m_LocalHighScore)
        {
            m_LocalHighScore = newScore;

            Save();

            m_HighScoreText.text = "HS: " + m_LocalHighScore.ToString();

            return true;
        }
        
        if (m_Username == string.Empty)
        {
            return true;
        }
        
        return false;
    }

    public bool CheckForUsername()
    {
        if (m_Username == string.Empty)
        {
            return false;
        }

        return true;
    }

    public void SetUsername(string name)
    {
        m_Username = name;
        Save();
    }

    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // OpenOrCreate writes from the start of any existing file.
        FileStream file = File.Open(Application.persistentDataPath + "/playerInfo2.dat", FileMode.OpenOrCreate);

        Data2 data = new Data2();

        data.score = m_LocalHighScore;
        data.username = m_Username;
        data.versionNumber = m_VersionNumber;
        
        bf.Serialize(file, data);
        file.Close();
    }

    public void Load()
    {
        // With no save file, the defaults stay (score 0, empty username, version 1) and the text
        // is left unchanged.
        if (File.Exists(Application.persistentDataPath + "/playerInfo2.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            Data2 data;
            // Throws if the file holds another type or is damaged; the file is closed either way.
            using (FileStream file = File.Open(Application.persistentDataPath + "/playerInfo2.dat", FileMode.Open))
            {
                data = (Data2) bf.Deserialize(file);
            }

            print(data.score);
            print(data.username);
            print(data.versionNumber);

            m_LocalHighScore = data.score;
            m_Username = data.username;
            m_VersionNumber = data.versionNumber;

            m_HighScoreText.text = "HS: " + m_LocalHighScore.ToString();
        }
        else if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            Data data;
            using (FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open))
            {
                data = (Data) bf.Deserialize(file);
            }

            print(data.score);
            print(data.ID);
            print(data.username);
            print(data.versionNumber);

            m_LocalHighScore = data.score;
            // Only the older format carries an ID, so UserID is filled only on this path, and Save
            // does not write it.
            m_HiddenUserID = data.ID;
            m_Username = data.username;
            m_VersionNumber = data.versionNumber;


            m_HighScoreText.text = "HS: " + m_LocalHighScore.ToString();

            // Writes the migrated values to playerInfo2.dat, so later loads take the first branch.
            Save();
        }
    }
}
