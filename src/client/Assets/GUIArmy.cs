/*
 * Switches the army screen between produce, disband and research tabs by playing their alpha
 * tweens, setting the chosen button's sprite and setting the caption. _CurrentInterface holds the
 * active tab (0 produce, 1 disband, 2 research), so pressing the current tab again does nothing.
 * Enabling the screen selects produce, then pushes a guide event.
 */
using UnityEngine;

public class GUIArmy : GUIBase {

    public UIButton m_ToProduce;
    public UIButton m_ToResearch;
    public UIButton m_ToDisband;

    public TweenAlpha[] m_Produce;
    public TweenAlpha[] m_Disband;
    public TweenAlpha[] m_Research;

    public GUIArmyProduce m_Army;
    public GUIArmyManager m_ArmyManager;
    public GUIArmyResearch m_ArmyResearch;
    public UILabel m_Caption;
    /// <summary>
    /// It starts at -10, which matches no tab, so the first ToProduce from OnEnable runs instead of
    /// returning early.
    /// </summary>
    private int _CurrentInterface = -10;

	// Use this for initialization
	void Awake () {
        m_ToDisband.onClick = ToDisband;
        m_ToProduce.onClick = ToProduce;
        m_ToResearch.onClick = ToResearch;

	}

    void OnEnable()
    {
        ToProduce(0);
        EventSystem.PushEvent("GUIDE_ENTERARMY");
    }

    private void ToDisband (object arg)
    {
        if (_CurrentInterface == 1)
            return;
        _CurrentInterface = 1;
        // Only the disband tab requests the army info and reinitializes its manager, and it does
        // so on every entry.
        GameData.Unit.RequestSelfArmInfo();
        m_ArmyManager.Initialize();
        m_Army.isEnable = false;
        // The loop bound is m_Produce, so m_Disband must be at least as long. m_Research may be
        // shorter and is bounds-checked.
        for (int i = 0; i < m_Produce.Length; i++)
        {
            m_Produce[i].Play(false);
            m_Disband[i].Play(true);
            if (i < m_Research.Length)
                m_Research[i].Play(false);
        }
        // The active tab's button gets junying01 and the other two get junying02.
        m_ToDisband.transform.Find("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying01";
        m_ToProduce.transform.Find("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying02";
        m_ToResearch.transform.Find("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying02";
        m_Caption.text = Dic.get("army_disband");
    }

    private void ToProduce(object arg)
    {
        if (_CurrentInterface == 0)
            return;
        _CurrentInterface = 0;
        // Only the produce tab leaves m_Army enabled.
        m_Army.isEnable = true;
        for (int i = 0; i < m_Produce.Length; i++)
        {
            m_Produce[i].Play(true);
            m_Disband[i].Play(false);
            if (i < m_Research.Length)
                m_Research[i].Play(false);
        }
        m_ToDisband.transform.Find("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying02";
        m_ToProduce.transform.Find("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying01";
        m_ToResearch.transform.Find("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying02";
        m_Caption.text = Dic.get("army_produce");
    }

    private void ToResearch(object arg)
    {
        if (_CurrentInterface == 2)
            return;
        _CurrentInterface = 2;
        m_Army.isEnable = false;
        for (int i = 0; i < m_Produce.Length; i++)
        {
            m_Produce[i].Play(false);
            m_Disband[i].Play(false);
            if (i < m_Research.Length)
                m_Research[i].Play(true);
        }
        m_ToDisband.transform.Find("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying02";
        m_ToProduce.transform.Find("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying02";
        m_ToResearch.transform.Find("Background").GetComponent<UISprite>().spriteName = "UI_CTRL_junying01";
        m_Caption.text = Dic.get("army_research");
    }
}
