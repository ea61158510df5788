/*
 * Loads the player's data when this object wakes and writes it back on Save. Other code reads and
 * changes m_Data through instance, then calls Save.
 */
using UnityEngine;

/// <summary>
/// Holds the player's saved data; it is kept in PlayerPrefs as JSON under "PlayerData".
/// </summary>
public class PlayerManager : MonoBehaviour
{
    private static PlayerManager s_Instance;

    public PlayerData m_Data;

    public static PlayerManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(PlayerManager)) as PlayerManager;
                if (s_Instance == null)
                {
                    Debug.Log("Could not locate a PlayerManager object. \n You have to have exactly one PlayerManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    public void Awake()
    {
        Load();
    }

    public void Load()
    {
        if (PlayerPrefs.HasKey("PlayerData"))
        {
            m_Data = JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString("PlayerData"));
        }
        else
        {
            // With no saved key yet, a fresh PlayerData is made and its Init gives the starting
            // values; nothing is written until Save is called.
            m_Data = new PlayerData();
            m_Data.Init();
        }
    }

    public void Save()
    {
        PlayerPrefs.SetString("PlayerData", JsonUtility.ToJson(m_Data));
    }
}
