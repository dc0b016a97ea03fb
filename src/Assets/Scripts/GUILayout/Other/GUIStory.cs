/*
 * Plays a scripted sequence of story screens for the current level. Start decides whether a story
 * exists: the level must have story entry 0, and the current city must be missing or in a state
 * other than 2 or 4. Only then does it subscribe to the story events. PlayNextStory moves
 * _StoryIndex through GameData.Copy.getStoryInfo and uses each entry's state as an index into
 * m_StoryList to pick the screen, while Update ticks the active screen.
 */
using UnityEngine;
using System.Collections;

public class GUIStory : MonoBehaviour
{
    /// <summary>
    /// Scene ID used when no mission is current.
    /// </summary>
    private int _CurrentLevel = 3;

    public Story_Base[] m_StoryList;
    private int _StoryIndex;
    private Story_Base _CurrentStory;
    private bool _IsStartStory;
    private GameLevel _Level;

    void Start()
    {
        _StoryIndex = 0;
        _CurrentStory = null;
        _Level = MainProcedure.GetGameLevel();
		// Without a game level nothing is subscribed and _IsStartStory stays false.
		if (_Level == null)
		{
			return;
		}
		if(GameData.Mission.Now != null)
			_CurrentLevel = GameData.Mission.Now.getSceneID();
        _IsStartStory = (GameData.Copy.getStoryInfo(_CurrentLevel, 0) == null) ? false : true;
        CopyCity c = GameData.Copy.GetCurrentCity();
        if (_IsStartStory)
        {
            if (c == null || (c.cityState != 2 && c.cityState != 4))
            {
                EventSystem.NotifyEvent("Story_Next", OnEvent);
                EventSystem.NotifyEvent("Story_Register", OnEvent);
                EventSystem.NotifyEvent("Story_FinishCopyMission", OnEvent);
            }
        }
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("CAMERA_TRACK_END", OnEvent);
        EventSystem.RemoveEvent("Story_Next", OnEvent);
        EventSystem.RemoveEvent("Story_Register", OnEvent);
        EventSystem.RemoveEvent("Story_FinishCopyMission", OnEvent);
    }

    void Update()
    {
        if (_CurrentStory != null)
        {
            _CurrentStory.onTick();
        }
    }

    void PlayNextStory()
    {
        if (_CurrentStory != null)
        {
            _CurrentStory.Show(false);
            _CurrentStory = null;
        }

        Story_BaseInfo info = GameData.Copy.getStoryInfo(_CurrentLevel, _StoryIndex);
        // When the entries run out, _CurrentStory stays null and Update stops ticking.
        if (info != null)
        {
            // getState must be a valid index into m_StoryList.
            _CurrentStory = m_StoryList[info.getState()];
            _CurrentStory.Play(info);
            _CurrentStory.Show(true);
            ++_StoryIndex;
        }
    }

    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "Story_Next":
                // A lost mission ends the story: the mission is finished and this object is
                // hidden.
                if (!GameData.Mission.CopyMission.getWin())
                {
                    GameData.Mission.CopyMission.FinishMission();
					HideStory();
                    break;
                }
                _CurrentStory.Show(true);
                PlayNextStory();
                break;
            case "Story_Register":
                GameData.Login.EnterRegister();
                break;
            case "Story_FinishCopyMission":
                _IsStartStory = false;
                HideStory();
                MainProcedure.GetGameLevel().onStoryEnd();
                break;
        }
    }

    void HideStory()
    {
        gameObject.SetActive(false);
    }

    public void BeginStory()
    {
        // A call while a screen is active stops that screen instead of moving to the next entry.
        if (_CurrentStory != null)
        {
            _CurrentStory.Stop();
        }
        else
        {
            PlayNextStory();
        }
    }

    public bool isStoryExsit()
    {
        // Repeats the test from Start against the current city state.
        if (_IsStartStory)
        {
            CopyCity c = GameData.Copy.GetCurrentCity();
            if (c == null || (c.cityState != 2 && c.cityState != 4))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
}
