/*
 * Holds the global sound switch and the storage version prefix on a static instance that Init
 * sets. Each change to SoundsOn notifies ESoundSettingChanged subscribers.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
    public string LocalStorageVersion;
    public static GameSettings Instance;

    public System.Action ESoundSettingChanged;
    private bool _soundsOn;

    public bool SoundsOn
    {
        get { return _soundsOn; }
        set
        {
            _soundsOn = value;
            if (ESoundSettingChanged != null)
            {
                ESoundSettingChanged();
            }
        }
    }

    public void Init()
    {
        Instance = this;
        SoundsOn = true;
    }
}
