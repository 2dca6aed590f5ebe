/*
 * Wraps PlayerPrefs, prefixing every key with GameSettings' LocalStorageVersion, so values stored
 * under another prefix are not read. Init wipes all prefs once for each new prefix. GetSetting and
 * SetSetting handle int, string and float. The saved game is stored as a JSON string and the last
 * menu state as an int. GameSettings.Instance must be set before any member here is used.
 */
using System;
using UnityEngine;

public class LocalStorage : MonoBehaviour
{
    private string GAME_DATA = "GameData";
    private string MENU_STATE = "MenuState";
    //this is to clear unused bytes from PlayerPrefs and start clean.
    private string CURRENT_PREFIX_CHECK = "CurrentPrefixCheck";

    public void Init()
    {
        // The marker key exists only after a wipe under the current prefix, so DeleteAll runs once
        // per prefix value.
        if (!PlayerPrefs.HasKey(GameSettings.Instance.LocalStorageVersion + CURRENT_PREFIX_CHECK))
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt(GameSettings.Instance.LocalStorageVersion + CURRENT_PREFIX_CHECK, 1);
            PlayerPrefs.Save();
        }
    }

    public T GetSetting<T>(string key)
    {
        if (PlayerPrefs.HasKey(GameSettings.Instance.LocalStorageVersion + key))
        {
            if (typeof(T) == typeof(int))
            {
                return (T)Convert.ChangeType(PlayerPrefs.GetInt(GameSettings.Instance.LocalStorageVersion + key), typeof(T));
            }
            else if (typeof(T) == typeof(string))
            {
                return (T)Convert.ChangeType(PlayerPrefs.GetString(GameSettings.Instance.LocalStorageVersion + key), typeof(T));
            }
            else if (typeof(T) == typeof(float))
            {
                return (T)Convert.ChangeType(PlayerPrefs.GetFloat(GameSettings.Instance.LocalStorageVersion + key), typeof(T));
            }
            // A stored key read as any type other than int, string or float returns the default
            // value.
            return default(T);
        }
        else
        {
            // Missing keys give sentinels rather than zero: int.MinValue, a null string or
            // float.MinValue.
            if (typeof(T) == typeof(int))
            {
                return (T)Convert.ChangeType(int.MinValue, typeof(T));
            }
            else if (typeof(T) == typeof(string))
            {
                return (T)Convert.ChangeType(null, typeof(T));
            }
            else if (typeof(T) == typeof(float))
            {
                return (T)Convert.ChangeType(float.MinValue, typeof(T));
            }
            return default(T);
        }
    }

    public void SetSetting<T>(string key, T value)
    {
        // Values of any type other than int, string or float are not stored.
        if (typeof(T) == typeof(int))
        {
            PlayerPrefs.SetInt(GameSettings.Instance.LocalStorageVersion + key, (int)Convert.ChangeType(value, typeof(int)));
        }
        else if (typeof(T) == typeof(string))
        {
            PlayerPrefs.SetString(GameSettings.Instance.LocalStorageVersion + key, (string)Convert.ChangeType(value,typeof(string)));
        }
        else if (typeof(T) == typeof(float))
        {
            PlayerPrefs.SetFloat(GameSettings.Instance.LocalStorageVersion + key, (float)Convert.ChangeType(value, typeof(float)));
        }
    }

    public MainFlow.Game SavedGameData
    {
        get
        {
            MainFlow.Game savedGameData = null;
            if (PlayerPrefs.HasKey(GameSettings.Instance.LocalStorageVersion + GAME_DATA))
            {
                try
                {
                    // A parse failure is logged and gives null, the same result as having no saved
                    // game.
                    savedGameData = JsonUtility.FromJson<MainFlow.Game>(GetSetting<string>(GAME_DATA));
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.Message);
                    savedGameData = null;
                }
            }
            else
            {
                savedGameData = null;
            }
            return savedGameData;
        }
        set
        {
            SetSetting<string>(GAME_DATA,JsonUtility.ToJson(value));
        }
    }


    public MainFlow.MenuState LastMenuState
    {
        get
        {
            if (PlayerPrefs.HasKey(GameSettings.Instance.LocalStorageVersion + MENU_STATE))
            {
                // The stored number is cast directly to MenuState; with no stored key, the main
                // menu is returned.
                return (MainFlow.MenuState)GetSetting<int>(MENU_STATE);
            }
            else
            {
                return MainFlow.MenuState.Main;
            }
        }
        set
        {
            SetSetting<int>(MENU_STATE, (int)value);
        }
    }
}
