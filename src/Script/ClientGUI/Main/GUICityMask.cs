/*
 * Loading overlay that shows a progress bar, a random tip each time it is enabled and one of
 * several background sprites. Callers set progress with Open and Refresh and remove the overlay
 * with Close or Destroy.
 */
using UnityEngine;
using System;

public class GUICityMask : MonoBehaviour
{
    private const int MaxTip = 102;	//提示语句数量

	public UISlider	_Process;
    public UILabel  _Tip;
    public UISprite[] _Back;
    
    ///< 当前进度信息
    private float _CurrentProcess;


    void OnEnable()
    {
        RandomTip();
    }

    public void Open()
    {
        _Process.sliderValue = 0.05f;
    }
    public void Refresh(float process)
    {
        _Process.sliderValue = process;
    }

    public void Close()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    public void Destroy(object arg)
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    void RandomTip()
    {
        System.Random _Random = new System.Random();
        // Next() % 102 + 1 picks a tip from help_1 to help_102.
        _Tip.text = Dic.get("help_head") + Dic.get("help_" + (_Random.Next() % MaxTip + 1).ToString());
    }

    public void setBackIndex(int index)
    {
        // Shows only the sprite at index; an index outside the array hides them all.
        for(int i = 0; i < _Back.Length; ++i)
        {
            if (i == index)
            {
                _Back[i].gameObject.SetActive(true);
            }
            else
            {
                _Back[i].gameObject.SetActive(false);
            }
        }
    }
}
