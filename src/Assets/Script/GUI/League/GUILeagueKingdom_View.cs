/*
 * Shows the opponent matched for a league kingdom strike: portrait, level, name, signature, target
 * town with its resource and gold, and up to three defence panels. Start wires the buttons, and
 * each defence button carries its own index. OnEnable reloads everything from GameData.Invade and
 * GameData.League.Kingdom each time the panel appears. Tapping a defence panel stores its index
 * and opens the detail GUI. The tactic button asks for the opponent's tactic.
 */
using UnityEngine;

public class GUILeagueKingdom_View : GUIBase
{
    public UIButton[] m_ShowDefenceInfos;
    public UILabel[] m_OppnetPowers;
    public UILabel[] m_OppnetArmy;
    public UILabel m_OpponetGold;
    public UILabel m_OpponetName;
    public UILabel m_OpponetLevel;
    public UISprite m_OpponetIcon;
    public UILabel m_Sign;
    public UIButton m_TacticView;
    public UILabel m_TownName;
    public UISprite m_ResourceIcon;
    public UIButton m_ViewReturn;

    /// <summary>
    /// Three slot positions at x = 234, 0 and -234. The two-panel layout uses their midpoints, 117
    /// and -117.
    /// </summary>
    private Vector3[] _BPos = new Vector3[3]{new Vector3(234, 0, 0), new Vector3(0, 0, 0), new Vector3(-234, 0, 0)};

    // Use this for initialization
    void Start()
    {
        this.m_TacticView.onClick = TacticView;
        this.m_ViewReturn.onClick = Return;
        // Uses the first three buttons. The index is boxed as the click argument, and ShowInfoView
        // unboxes it.
        for (int i = 0; i < 3; i++)
        {
            this.m_ShowDefenceInfos[i].onClick += ShowInfoView;
            this.m_ShowDefenceInfos[i].onClickArg = i;
        }
    }

    void OnEnable()
    {
        this.RefreshData();
    }

    void OnDisable()
    {

    }
    void RefreshData()
    {
        this.m_OpponetIcon.spriteNameEx = GameData.Invade.GetMatchIcon();
        this.m_OpponetLevel.text = "Lv." + GameData.Invade.GetMatchLevel().ToString();
        this.m_OpponetName.text = GameData.Invade.GetMatchName();
        this.m_ResourceIcon.spriteName = GameData.GetTownResourceIcon(GameData.League.Kingdom.GetStrikeTownResType());
        this.m_OpponetGold.text = GameData.League.Kingdom.strikeMoney.ToString();
        this.m_TownName.text = GameData.League.Kingdom.GetStrikeTownName();

        string sign = GameData.Invade.GetMatchSign();
        // A null signature falls back to the default text. An empty string is shown as it is.
        if (sign == null)
            m_Sign.text = Dic.get("sign_default");
        else
            m_Sign.text = sign;
        // One scene centres panel 0 at x 0. Two scenes put panels 0 and 1 at 117 and -117. Three
        // use every slot. Any other count leaves positions and visibility as they were.
        int maxCount = GameData.Invade.GetMatchSceneCount();
        switch (maxCount)
        {
            case 1:
                this.m_ShowDefenceInfos[0].transform.localPosition = this._BPos[1];
                this.m_ShowDefenceInfos[0].gameObject.SetActive(true);
                this.m_ShowDefenceInfos[1].gameObject.SetActive(false);
                this.m_ShowDefenceInfos[2].gameObject.SetActive(false);
                break;
            case 2:
                this.m_ShowDefenceInfos[0].transform.localPosition = (this._BPos[0] + this._BPos[1]) / 2f;
                this.m_ShowDefenceInfos[1].transform.localPosition = (this._BPos[1] + this._BPos[2]) / 2f;
                this.m_ShowDefenceInfos[0].gameObject.SetActive(true);
                this.m_ShowDefenceInfos[1].gameObject.SetActive(true);
                this.m_ShowDefenceInfos[2].gameObject.SetActive(false);
                break;
            case 3:
                this.m_ShowDefenceInfos[0].transform.localPosition = this._BPos[0];
                this.m_ShowDefenceInfos[1].transform.localPosition = this._BPos[1];
                this.m_ShowDefenceInfos[2].transform.localPosition = this._BPos[2];
                this.m_ShowDefenceInfos[0].gameObject.SetActive(true);
                this.m_ShowDefenceInfos[1].gameObject.SetActive(true);
                this.m_ShowDefenceInfos[2].gameObject.SetActive(true);
                break;
        }
        // Fills attack and population for each of the first maxCount panels, using the value
        // labels found by child name.
        for (int i = 0; i < maxCount; i++)
        {
            this.m_ShowDefenceInfos[i].transform.FindChild("GUIFindOpponet_Value1").GetComponentInChildren<UILabel>().text = Dic.get("battle_power") + GameData.Invade.GetInvadeInfo(i).atk.ToString();
            this.m_ShowDefenceInfos[i].transform.FindChild("GUIFindOpponet_Value2").GetComponentInChildren<UILabel>().text = Dic.get("battle_pop") + GameData.Invade.GetInvadeInfo(i).GetPopulation().ToString();
        }
    }

    private void TacticView(object arg)
    {
        // Requests the tactic of the currently matched opponent by UID.
        GameData.Tactic.RequestOtherTactic(GameData.Invade.GetMatchUID());
    }

    private void ShowInfoView(object arg)
    {
        // The index is stored in GameData.Invade before the detail GUI opens.
        GameData.Invade.SetFindOpponetIndex((int)arg);
        GUISystem.Open("GUIFindOpponet_Info");
    }

    private void Return(object arg)
    {
        GUISystem.Return();
    }
}
