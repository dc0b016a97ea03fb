/*
 * Shows the VIP screen: progress toward the next VIP level, and swipeable pages listing a level's
 * description, rewards and claim button. Page data comes from the VIP table, where record n
 * describes level n. Dragging past the panel edge calls ChangePage, which springs the page out.
 * ShowPage then repositions the panel, changes _CurrentPage and springs it back, and FinishRoll
 * re-enables dragging. RefreshButtom redraws the page contents whenever the page, the screen or
 * the daily claim state changes.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;

public class GUIVIP : GUIBase {

    public UIButton m_Pay;

    //VIP等级进度条
    public UISlider m_NextLevelBar;
    //VIP等级小图标
    public GUIVIP_Level m_VipLevel;
    //下一个VIP等级小图标
    public GUIVIP_Level m_NextLevel;
    //下一级距离
    public UILabel m_NextCost;
    //大于最大等级
    public UILabel m_MaxLevel;


    public BoxCollider[] m_Draggers;
    public UIDraggablePanel m_DragPanel;
    public SpringPanel m_SpringPanel;

    public UILabel m_Desc;
    public GUIVIP_Level[] m_VipCaption;

    public UIButton m_GetReward;
    public GUIRewardItem[] m_RewardItems;

    public UISprite[] m_PagePoints;

    int _CurrentPage;
    DBCItem _VIPData;
    int _MaxLevel;

    bool _ChangePageFlag;

	void Awake () {
        _VIPData = DBCManager.getDBC("VIP");
        // The highest level is the last record index; pages run from 0 to _MaxLevel - 1, and page
        // p shows level p + 1.
        _MaxLevel = _VIPData.getRecordCount() - 1;
        m_DragPanel.onRestrict = ChangePage;

        m_Pay.onClick = GoToPay;
        RefreshButtom();
	}

    void OnEnable () {
        FinishRoll();
        UIPanel.ScrollTo(m_DragPanel.GetComponent < UIPanel>(), new Vector3(0, 44, -108));
        m_SpringPanel.enabled = false;
        //计算经过度
        int vipLevel = GameData.UserInfo.getInt(GDUserInfo.IDX_vip);
        // Opens on the page of the next level, or on the last page at the top level; VIP 3 opens
        // page 3, which shows level 4.
        _CurrentPage = vipLevel == _MaxLevel ? vipLevel - 1 : vipLevel;

        RefreshButtom();

        //重置数据
        //上方当前等级
        m_VipLevel.SetLevel(vipLevel);
        if (vipLevel != _MaxLevel)
        {
            m_NextCost.transform.parent.gameObject.SetActive(true);
            m_MaxLevel.gameObject.SetActive(false);

            DBCRecord record = _VIPData.getRecord(vipLevel);
            // Amount still to recharge; the bar shows the share of this level's step already paid.
            // With lvup_recharge 1000 and 250 left, the bar sits at 0.75.
            int cost = _VIPData.getRecord(vipLevel + 1).get("total_recharge").intVal() - GameData.UserInfo.getInt(GDUserInfo.IDX_rechargeAmount);
            m_NextLevelBar.sliderValue = 1 - cost / record.get("lvup_recharge").floatVal();
            m_NextCost.text = Dic.get("vip_next_cost") + cost;
            m_NextLevel.SetLevel(vipLevel + 1);
        }
        else
        {
            m_NextCost.transform.parent.gameObject.SetActive(false);
            m_MaxLevel.gameObject.SetActive(true);
        }

        // Listens for the daily data update so the claim button reflects a claim made while the
        // screen is open.
        EventSystem.NotifyEvent("GUI_USERINFO_DAILY", OnEvent);
    }

    void OnDisable () {
        EventSystem.RemoveEvent("GUI_USERINFO_DAILY", OnEvent);
    }

    // VIP领取阶段奖励，来了回调更新领取奖励按钮状态
    void OnEvent(string evtStr, ArrayList args) {
        switch (evtStr)
        {
            case "GUI_USERINFO_DAILY":
                RefreshButtom();
                break;
        }
    }

    void ChangePage(Vector3 direction) {
        // A positive drag moves to the next page unless already on the last one, and a negative
        // drag moves back unless on the first; other drags are ignored.
        if (direction.x > 0 && _CurrentPage != _MaxLevel - 1) {
            m_SpringPanel.target = new Vector3(-610, -44, -108);
            _ChangePageFlag = true;
        } else if(direction.x < -0 && _CurrentPage != 0) {
            m_SpringPanel.target = new Vector3(610, -44, -108);
            _ChangePageFlag = false;
        }else {
            return;
        }

        m_SpringPanel.enabled = true;
        m_SpringPanel.onFinished = ShowPage;

        // Drag colliders stay off until FinishRoll, so a second swipe cannot start mid-animation.
        for (int i = 0; i < m_Draggers.Length; ++i) {
            m_Draggers[i].enabled = false;
        }
    }

    /// <summary>
    /// Runs when the outgoing spring finishes: it repositions the panel, changes the page index,
    /// redraws it and springs it in to the centre.
    /// </summary>
    void ShowPage() {
        if (_ChangePageFlag) {
            UIPanel.ScrollTo(m_DragPanel.GetComponent<UIPanel>(), new Vector3(-610, 44, -108));
            ++_CurrentPage;
        } else {
            UIPanel.ScrollTo(m_DragPanel.GetComponent<UIPanel>(), new Vector3(610, 44, -108));
            --_CurrentPage;
        }

        RefreshButtom();

        m_SpringPanel.onFinished = FinishRoll;
        m_SpringPanel.target = new Vector3(0, -44, -108);
        m_SpringPanel.enabled = true;
    }

    void RefreshButtom() {
        DBCRecord record = _VIPData.getRecord(_CurrentPage + 1);
        m_VipCaption[0].SetLevel(_CurrentPage + 1);
        m_VipCaption[1].SetLevel(_CurrentPage + 1);
        m_Desc.text = Dic.get(record.get("dic_desc").strVal()).Replace("\\n", "\n");
        for(int i = 0; i < m_RewardItems.Length; ++i) {
            m_RewardItems[i].SetData(record.get("bonus" + i).strVal());
        }
        // Levels above the player's are greyed with no click handler. Reached levels stay
        // clickable and turn grey once this page's daily claim flag is set, green otherwise.
        if (GameData.UserInfo.getInt(GDUserInfo.IDX_vip) < _CurrentPage + 1) {
            m_GetReward.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
            m_GetReward.onClick = null;
        } else {
            m_GetReward.onClick = GetReward;
            if (GameData.UserInfo.checkDaily(GDUserInfo.VIP_PRIZE_GETED_START + _CurrentPage)) {
                m_GetReward.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_hui";
            } else {
                m_GetReward.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_fuanniu_lv";
            }
        }

        RefreshPagePoint();
    }

    void RefreshPagePoint() {
        for(int i = 0;i < m_PagePoints.Length; ++i) {
            if(i == _CurrentPage) {
                m_PagePoints[i].spriteName = "UI_ICONS_tishi02";
            }else {
                m_PagePoints[i].spriteName = "UI_ICONS_tishi01";
            }
        }
    }

    /// <summary>
    /// Ends a page change by re-enabling dragging and detaching the spring callback.
    /// </summary>
    void FinishRoll() {
        for(int i = 0; i < m_Draggers.Length; ++i) {
            m_Draggers[i].enabled = true;
        }
        m_SpringPanel.onFinished = null;
    }

    void GetReward(object arg) {
        // Requests the reward for the level shown on the current page.
        GameData.Bonus.RequestVIPBonus(_CurrentPage + 1);
    }

    void GoToPay(object arg) {
        GUISystem.Open("GUIPay");
    }
}
