/*
 * Once, in Awake, sets the volume of this GameObject's AudioSource from the stored sound volume,
 * and does nothing if no AudioSource is attached.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour
{

    AudioSource Sound;

    // Use this for initialization
    void Awake() {
        Sound = this.GetComponent<AudioSource>();
        if (Sound != null)
        {
            Sound.volume = GameData.Config.getFloat("Config_SoundVolume");
        }
    }
}
