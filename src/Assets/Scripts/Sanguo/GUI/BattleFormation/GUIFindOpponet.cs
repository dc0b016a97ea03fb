/*
 * Fills the matched opponent's icon, level, name, gold, jade, exploit and sign from
 * GameData.Invade each time the view is enabled, plus one button per defence formation. Each
 * button keeps its index as its click argument; ShowInfoView stores that index in GameData.Invade
 * before opening GUIFindOpponet_Info, which reads it back. Attack sends a strike request through
 * the league in strike mode, otherwise asks Invade to start the game with the begin op chosen by
 * battleMode.
 */
using UnityEngine;

// The matched opponent (GDInvade.ResInvadeMatch -> "GUI_BATTLE_SHOWOPPONET", or GUIBattle in strike mode): his
// city's plunder and defence formations; attack begins the battle of the battle mode.
public class GUIFindOpponet : GUIBase
{
    public UIButton[] m_ShowDefenceInfos;
    public UILabel m_OpponetName;
    public UILabel m_OpponetLevel;
    public UISprite m_OpponetIcon;
    public UILabel m_Sign;
    public UILabel m_OpponetGold;
    public UILabel m_OpponetJade;
    public UILabel m_OpponetExploit;
    public UIButton m_Attack;
    public UIButton m_Return;

    // the begin op of each battle mode (GDInvade.modeMatch .. modeRevolt), answered by ResInvadeBegin
    private int[] _BeginOps = { GDInvade.OP_LOOT, GDInvade.OP_REVENGE, GDInvade.OP_SUPPRESS, GDInvade.OP_REVOLT };

    void Start()
    {
        this.m_Attack.onClick = Attack;
        this.m_Return.onClick = Return;
        // Wires MaxInvadeNum buttons, so m_ShowDefenceInfos needs at least that many entries.
        for (int i = 0; i < GDInvade.MaxInvadeNum; i++)
        {
            this.m_ShowDefenceInfos[i].onClick = ShowInfoView;
            this.m_ShowDefenceInfos[i].onClickArg = i;
        }
    }

    void OnEnable()
    {
        this.RefreshData();
    }

    void RefreshData()
    {
        this.m_OpponetIcon.spriteNameEx = GameData.Invade.GetMatchIcon();
        this.m_OpponetLevel.text = "Lv." + GameData.Invade.GetMatchLevel().ToString();
        this.m_OpponetName.text = GameData.Invade.GetMatchName();
        this.m_OpponetGold.text = GameData.Invade.GetMatchGold().ToString();
        this.m_OpponetJade.text = GameData.Invade.GetMatchJade().ToString();
        this.m_OpponetExploit.text = GameData.Invade.GetMatchExploit().ToString();

        string sign = GameData.Invade.GetMatchSign();
        // Only a null sign falls back to the default text; an empty string is shown as it is.
        if (sign == null)
            m_Sign.text = Dic.get("sign_default");
        else
            m_Sign.text = sign;
        int maxCount = GameData.Invade.GetMatchSceneCount();
        for (int i = 0; i < GDInvade.MaxInvadeNum; i++)
        {
            // With a scene count of 2, buttons 0 and 1 show power and population and every later
            // button is hidden.
            this.m_ShowDefenceInfos[i].gameObject.SetActive(i < maxCount);
            if (i < maxCount)
            {
                this.m_ShowDefenceInfos[i].transform.FindChild("GUIFindOpponet_Value1").GetComponentInChildren<UILabel>().text = Dic.get("battle_power") + GameData.Invade.GetInvadeInfo(i).atk.ToString();
                this.m_ShowDefenceInfos[i].transform.FindChild("GUIFindOpponet_Value2").GetComponentInChildren<UILabel>().text = Dic.get("battle_pop") + GameData.Invade.GetInvadeInfo(i).GetPopulation().ToString();
            }
        }
    }

    private void Attack(object arg)
    {
        // Strike mode is checked first because it does not go through _BeginOps.
        if (GameData.Invade.battleMode == GDInvade.modeStrike)
        {
            GameData.League.Kingdom.RequestStrike();
            return;
        }
        GameData.Invade.RequestPlayGame(_BeginOps[GameData.Invade.battleMode]);
    }

    private void ShowInfoView(object arg)
    {
        GameData.Invade.SetFindOpponetIndex((int)arg);
        GUISystem.Open("GUIFindOpponet_Info");
    }

    private void Return(object arg)
    {
        GUISystem.Return();
    }
}
