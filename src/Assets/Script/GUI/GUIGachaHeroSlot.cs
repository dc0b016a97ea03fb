/*
 * Plays the fly sound at UI volume and builds a hero's booth model under this slot, then hands the
 * created object to the caller's callback.
 */
using System.Security.Cryptography;
using UnityEngine;

public class GUIGachaHeroSlot : MonoBehaviour
{
    public AudioClip FlyAudio;

    void Start()
    {
    }
    public void GenerateHero(HeroInfo info, Generator.FinishGenerator fun)
    {
        NGUITools.PlaySound(FlyAudio,GameData.Config.getUIVolume());
        info.generatorBoothModel(gameObject.transform, (GameObject obj) =>
        {
            fun(obj);
        });
    }
}
