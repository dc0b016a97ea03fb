/*
 * Keeps an AudioSource's volume in step with the stored music volume: it reads the value at Start,
 * then reads it again on each MusicVolumeChange event until the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class MusicControl : MonoBehaviour
{
    public AudioSource Music;
    // Use this for initialization
    void Start()
    {
        Music.volume = GameData.Config.getFloat("Config_MusicVolume");
        EventSystem.NotifyEvent("MusicVolumeChange", OnEvent);
    }
    void OnDestroy() {
        // Unsubscribes the same handler so the event system stops calling into a destroyed
        // component.
        EventSystem.RemoveEvent("MusicVolumeChange", OnEvent);
    }
    void OnEvent(string strEvt, ArrayList args) {
        switch (strEvt)
        {
            case "MusicVolumeChange":
                {
                    Music.volume = GameData.Config.getFloat("Config_MusicVolume");
                    break;
                }
        }
    }
}
