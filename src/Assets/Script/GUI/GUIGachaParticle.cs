/*
 * Gacha particle effect that hides itself. On enable it plays its sound and registers OnEvent for
 * GUI_GACHA_PARTICLE, and it removes that registration on disable.
 */
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;

public class GUIGachaParticle : MonoBehaviour
{
    public AudioClip AnimAudio;

    float particleTime = 0.75f;
    void Start()
    {

    }
    void OnEnable()
    {
        NGUITools.PlaySound(AnimAudio, GameData.Config.getUIVolume());
        EventSystem.NotifyEvent("GUI_GACHA_PARTICLE",new EventDelegate(OnEvent));
    }
    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_GACHA_PARTICLE", new EventDelegate(OnEvent));
    }
    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_GACHA_PARTICLE":
                this.gameObject.SetActive(true);
                break;
        }
    }
    void Update()
    {
        if (this.gameObject.activeSelf)
        {
            // The timer resets only when it expires, so if the object is disabled early, the
            // remaining time carries over to the next enable.
            particleTime -= Time.deltaTime;
            if (particleTime < 0f)
            {

                particleTime = 0.75f;
                this.gameObject.SetActive(false);
            }
        }
    }
}
