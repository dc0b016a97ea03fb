/*
 * Binds three sliders to the music, sound and UI volume settings. Start attaches a change handler
 * to each slider, then loads the saved volumes into them, and each handler passes the new value to
 * its matching setter.
 */
using UnityEngine;

public class GUIConfig : GUIBase
{
    // Use this for initialization
    void Start () {
	    _MusicSlider.onValueChange = MusicChange;
        _SoundSlider.onValueChange = SoundChange;
        _UISlider.onValueChange = UIChange;
        _MusicSlider.sliderValue = GameData.Config.getFloat("Config_MusicVolume");
        _SoundSlider.sliderValue = GameData.Config.getFloat("Config_SoundVolume");
        _UISlider.sliderValue = GameData.Config.getFloat("Config_UIVolume");
    }

    public UISlider _MusicSlider;
    public UISlider _SoundSlider;
    public UISlider _UISlider;

    void MusicChange(float val)
    {
        GameData.Config.setMusicVolume(val);
    }

    void SoundChange(float val)
    {
        GameData.Config.setSoundVolume(val);
    }

    void UIChange(float val)
    {
        GameData.Config.setUIVolume(val);
    }
}
