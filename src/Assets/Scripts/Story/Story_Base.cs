/*
 * Base for story screens: Play stores the entry and calls onPlay, ignoring null; Stop runs onStop,
 * marks the screen stopped and ends the entry; Show toggles the object.
 */
using UnityEngine;

public abstract class Story_Base : MonoBehaviour
{
    bool _Stop;
    protected Story_BaseInfo _StoryInfo;

    void Start()
    {
        _Stop = false;
        onCreate();
    }

    public void Play(Story_BaseInfo info)
    {
        if (info == null)
        {
            return;
        }
        _Stop = false;
        _StoryInfo = info;
        onPlay();
    }

    public bool IsStop()
    {
        return _Stop;
    }

    public void Stop()
    {
        onStop();
        _Stop = true;
        // Stop needs an entry from an earlier Play, since it calls end on _StoryInfo.
        _StoryInfo.end();
    }

    public void Show(bool val)
    {
        gameObject.SetActive(val);
    }

    protected abstract void onCreate();

    protected abstract void onPlay();

    public abstract void onTick();

    protected abstract void onStop();
}
