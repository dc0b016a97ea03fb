/*
 * Drives the win or lose score panel at the end of a defend stage. It subscribes in Start and
 * unsubscribes in OnDestroy, so it keeps reacting to events while disabled. DEFEND_OPEN_SCORE
 * fills the panel from GameData.Mission.DefendMission and fades it in, and
 * GAMELEVEL_DEFEND_STARTTACTIC fades it out. Its buttons either start the next defend stage or
 * return through the current game level.
 */
using UnityEngine;
using System.Collections;

public class GUIDefendScore : MonoBehaviour {
    public TweenAlpha m_Tween;

    public UILabel m_Exp;
    public UILabel m_Friend;
    public UILabel m_DefendScore;
    public UILabel m_Time;
    public UIButton m_Return;
    public UIButton m_Next;
    public UIButton m_NextLose;

    public UISprite m_Title;

    public GUIRewardItem[] m_ItemList;

    void Start() {
        m_Return.onClick = Return;
        m_Next.onClick = NextStage;
        // Both next buttons share NextStage; the win and lose variants differ only in which one is
        // shown.
        m_NextLose.onClick = NextStage;
        EventSystem.NotifyEvent("DEFEND_OPEN_SCORE", OnEvent);
        EventSystem.NotifyEvent("GAMELEVEL_DEFEND_STARTTACTIC", OnEvent);
    }
    void OnEnable() {
    }
    void OnDisable() {

    }
    void OnDestroy() {
        EventSystem.RemoveEvent("DEFEND_OPEN_SCORE", OnEvent);
        EventSystem.RemoveEvent("GAMELEVEL_DEFEND_STARTTACTIC", OnEvent);
    }

    void OnEvent(string evt, ArrayList arg) {
        switch (evt) {
            case "DEFEND_OPEN_SCORE":
                // arg[0] must be a boxed bool telling whether the stage was won.
                bool isWin = (bool)arg[0];
                RefreshScore(isWin);
                // Play(true) runs the alpha tween forward, and the start-tactic event below plays
                // it in reverse with Play(false).
                m_Tween.Play(true);
                // Return stays visible in both cases, so only the next button and the title sprite
                // depend on the outcome.
                if (isWin) {
                    m_Return.gameObject.SetActive(true);
                    m_Next.gameObject.SetActive(true);
                    m_NextLose.gameObject.SetActive(false);
                    m_Title.spriteName = "UI_ICONS_zhandoushengli";
                } else {
                    m_Next.gameObject.SetActive(false);
                    m_NextLose.gameObject.SetActive(true);
                    m_Return.gameObject.SetActive(true);
                    m_Title.spriteName = "UI_BK_zhandoushibai";
                }
                break;
            case "GAMELEVEL_DEFEND_STARTTACTIC":
                m_Tween.Play(false);
                break;
        }
    }

    void RefreshScore(bool iswin) {
        // A loss shows zero rewards, but the items and the time are still refreshed below.
        if (!iswin) {
            m_Exp.text = "0";
            m_Friend.text = "0";
            m_DefendScore.text = "0";
        } else {
            m_Exp.text = GameData.Mission.DefendMission.GetExp().ToString();
            m_Friend.text = GameData.Mission.DefendMission.GetFriend().ToString();
            m_DefendScore.text = GameData.Mission.DefendMission.GetScore().ToString();
        }
        
        RefreshItem();

        // Cool time is floored to whole seconds and shown as mm:ss, so 125.7 gives 02:05. Minutes
        // of 100 or more show three digits.
        float cool = GameData.Mission.DefendMission.getCoolTime();
        int time = Mathf.FloorToInt(cool);
        int minute = time / 60;
        int second = time % 60;

        string time_str = string.Empty;
        if (minute >= 10)
            time_str = minute.ToString();
        else
            time_str = "0" + minute.ToString();
        time_str += ":";
        if (second >= 10)
            time_str += second;
        else
            time_str += "0" + second;

        m_Time.text = time_str;
    }

    void RefreshItem() {
        ArrayList list = GameData.Mission.DefendMission.GetItemList();
        // Three item slots are handled, so m_ItemList needs at least three entries. Slots past the
        // end of the bonus list are hidden.
        for (int i = 0; i < 3; ++i) {
            if (i >= list.Count)
                m_ItemList[i].gameObject.SetActive(false);
            else {
                // Each list entry must be a Bonus, and its data is passed to the slot before the
                // slot is shown.
                Bonus bonus = (Bonus)list[i];
                m_ItemList[i].SetData(bonus.getData());
                m_ItemList[i].gameObject.SetActive(true);
            }
        }
    }

    void NextStage(object arg) {
        // When there is no next stage, message 66 is shown instead of starting one.
        if (GameData.Defend.HasNext()) 
            GameData.Defend.RequestStartDefend();
        else 
            GameData.Message.OpenMessage(66);
    }

    void Return(object arg) {
        // The current game level is cast to the defend level, and the null check skips Return when
        // there is none.
        GameLevel_Defend level = (GameLevel_Defend)MainProcedure.GetGameLevel();
        if (level != null)
            level.Return();
    }
}
