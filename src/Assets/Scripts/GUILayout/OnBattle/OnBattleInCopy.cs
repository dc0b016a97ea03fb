/*
 * Drives the battle HUD for a copy mission: the unit selection row, a destruction-rate star
 * display, a countdown, retreat and speed buttons, and win/lose effect objects. Start wires the
 * buttons and subscribes OnEvent to six event names, which OnDestroy removes again. It then fills
 * the unit row and hides the HUD with setAlpha(false) until GAMELEVEL_STARTGAME arrives. Update
 * redraws the timer every frame and calls setStar, which keeps _CurrentStar and _StarState between
 * calls so stars only ever advance. A pressed unit button goes through BePressed and Select, which
 * make its unit the one the game level spawns.
 */
using UnityEngine;
using System.Collections;

public class OnBattleInCopy : GUIUnitSelectBase
{
    public UISprite[] m_Stars;
    public UILabel m_CountDown;
    public UILabel m_Present;
    public UIButton m_Retreat;
    public UIButton m_CameraReset;
    public GameObject m_ScoreForm;
	public GameObject[] m_NextMissionEffect;
    public UIButton m_ChangeSpeed;
    public UISprite m_SpeedIcon;

    /// <summary>
    /// Index 1 is the half-step sprite and index 2 the filled star; setStar never reads index 0.
    /// </summary>
    protected string[] _StarSprite = { "UI_wujiaoxing_kong", "UI_wujiaoxing_kong", "UI_wujiaoxing_shi" }; 
    /// <summary>
    /// Star progress kept across setStar calls: _CurrentStar is the next star to fill, and
    /// _StarState counts 10% steps toward it (0 or 1 between calls).
    /// </summary>
    protected int   _CurrentStar;
	protected int   _StarState;
    protected float _upTime = 0f;
        
    protected void Start()
    {
		setStar();

        m_Retreat.onClick += new OnClick(Retreat);
        m_CameraReset.onClick += new OnClick(CameraReset);
        // Plain assignment, unlike the two lines above, replaces any handler already on this
        // button.
        m_ChangeSpeed.onClick = new OnClick(SetGameSpeed);

        EventSystem.NotifyEvent("GUI_ONBATTLE_REFRESHUNIT", OnEvent);
        EventSystem.NotifyEvent("GUI_ONBATTLE_PLAYSCORE", OnEvent);
		EventSystem.NotifyEvent("GUI_ONBATTLE_PLAYLOSEEFFECT", OnEvent);
        EventSystem.NotifyEvent("GAMELEVEL_STARTGAME", OnEvent);
        EventSystem.NotifyEvent("GAMELEVEL_STOPGAME", OnEvent);
		EventSystem.NotifyEvent("GUI_ONBATTLE_PLAYWINEFFECT", OnEvent);

        InitializeUints();

        setAlpha(false);
    }

    void OnDisable()
    {

    }

    protected void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_ONBATTLE_REFRESHUNIT", OnEvent);
        EventSystem.RemoveEvent("GUI_ONBATTLE_PLAYSCORE", OnEvent);
		EventSystem.RemoveEvent("GUI_ONBATTLE_PLAYLOSEEFFECT", OnEvent);
        EventSystem.RemoveEvent("GAMELEVEL_STARTGAME", OnEvent);
        EventSystem.RemoveEvent("GAMELEVEL_STOPGAME", OnEvent);
		EventSystem.RemoveEvent("GUI_ONBATTLE_PLAYWINEFFECT", OnEvent);
    }

    protected void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_ONBATTLE_REFRESHUNIT": 
                BaseInfo info = (BaseInfo)args[0];
                int num = (int)args[1];

                // Arm type 4 goes to the bomb area and everything else updates the unit row,
                // matching RefreshUints, which leaves type 4 out of the row.
                if (info.getTag() == BaseInfo.TYPE_ARM && ((ArmInfo)info).getArmType() == 4)
                {
                    RefreshBomb(info, num);
                }
                else
                {
                    RefreshUint(info, num);
                }

                break;
            case "GUI_ONBATTLE_PLAYSCORE":
                PushScore(0);
                break;
			case "GUI_ONBATTLE_PLAYLOSEEFFECT":
				m_NextMissionEffect[1].SetActive(true);
			break;
			case "GUI_ONBATTLE_PLAYWINEFFECT":
				m_NextMissionEffect[0].SetActive(true);
			break;
            case "GAMELEVEL_STARTGAME":
                setAlpha(true);
                break;
            case "GAMELEVEL_STOPGAME":
                setAlpha(false);
                break;
        }
    }

    void SetGameSpeed(object arg)
    {
        // ChangeGameSpeed returns the new mode number, which selects the icon sprite by its
        // suffix.
        int mode = MainProcedure.GetGameLevel().ChangeGameSpeed();
        m_SpeedIcon.spriteName = "UI_ICON_jiasu0" + mode.ToString();
    }

    void NextMission(object arg)
    {
		GameData.Mission.CopyMission.PlayNextMission();
    }

    void PushScore(object arg)
    {
        m_ScoreForm.SetActive(true);
    }

    protected void Retreat(object obj)
    {
        GameData.Message.OpenMessage(14, null, ConfirmRetreat);
    }

    protected void ConfirmRetreat()
    {
        // The retreat dialog can still be confirmed after the battle has ended; this check keeps
        // GameLose from running then.
        if (!MainProcedure.GetGameLevel().IsGameRunning())
        {
            return;
        }

        MainProcedure.GetGameLevel().GameLose();
    }

    protected virtual void Update()
    {
        // _upTime only grows, so once more than 3 seconds have passed, setStar runs on every
        // frame.
        _upTime += Time.deltaTime;
        if (_upTime > 3)
        {
            setStar();
        }
        float cool = GameData.Mission.CopyMission.getCoolTime();
        // Example: cool 125.7 gives min 2 and seconds 125 % 60 = 5, shown as "2:05"; seconds under
        // 10 get a leading zero.
        int min = Mathf.FloorToInt(cool / 60f);
        int seconds = Mathf.FloorToInt(cool) % 60;
        m_CountDown.text = min.ToString() + ":" + (seconds > 9 ? seconds.ToString() : "0" + seconds.ToString());
    }

    protected void InitializeUints()
    {
        RefreshUints(0, GameData.Invade.InvadeArm);
    }

    protected override void BePressed(System.Object arg, bool isPress)
    {
        if(isPress)
        {
            Select(arg);
        }
    }

    protected override void Select(object arg)
    {
        GameLevel gameLevel = GameData.Copy.GetGameLevel();
        if (_CurrentButton != null)
        {
            _CurrentButton.UnSelect();
        }

        _CurrentButton = (_WarriorInfo)arg;
        _CurrentButton.Select();

        if (_CurrentButton.unit == null)
        {
            return;
        }

        gameLevel.setGenUnit(_CurrentButton.unit);
    }    

    /// <summary>
    /// Fills the selection row from slot index onward. The support hero comes first if it may
    /// invade, then invading heroes from hero slots 0 to 11, then armies with a positive count that
    /// are not arm type 3 or 4. Heroes get a new one-unit Unit and Reset(..., true); armies reuse
    /// the list's Unit with false. A slot is appended with AddUnit whenever index reaches the
    /// current count, and the final index goes to the base class.
    /// </summary>
    protected override void RefreshUints(int index, UnitList unitList)
    {
        if (unitList == null)
        {
            return;
        }

        HeroInfo heroInfo = null;

        //  达到助攻条件获取助攻Hero
        heroInfo = GameData.Mission.CopyMission.supportHero;

        if (heroInfo != null && GameData.Mission.CopyMission.canInvade(heroInfo))
        {
            if (index == _UnitInfos.Count)
            {
                AddUnit();
            }

            Unit unit = GameData.Unit.Gen(heroInfo, 1);
            _UnitInfos[index].Reset(unit, true);
            index++;
        }
        
        for (int i = 0; i < 12; ++i)
        {
            heroInfo = GameData.Unit.GetSelfHeroInfoBySlot(i);
            if (heroInfo != null && heroInfo.isInvade() && GameData.Mission.CopyMission.canInvade(heroInfo))
            {
                if (index == _UnitInfos.Count)
                {
                    AddUnit();
                }

                Unit unit = GameData.Unit.Gen(heroInfo, 1);
                _UnitInfos[index].Reset(unit, true);
                index++;
            }
        }

        int count = unitList.GetCount();
        for (int i = 0; i < count; ++i)
        {
            Unit unit = unitList.GetUnitByIndex(i);
            if (unit != null && unit.num > 0 && unit.info.CanInvade() && ((ArmInfo)unit.info).getArmType() != 4 && ((ArmInfo)unit.info).getArmType() != 3)
            {
                if (index == _UnitInfos.Count)
                {
                    AddUnit();
                }
                _UnitInfos[index].Reset(unit, false);
                index++;
            }
        }
        base.RefreshUints(index, unitList);
    }

    protected virtual void setStar()
    {
        int destroyRate = GameData.Mission.CopyMission.getDestroyRate(); 
        // Counts the whole 10% steps gained since the last call: each star takes two steps (20%),
        // and _StarState holds a pending half step. Example: from 0/0, a rate of 35% gives 3
        // steps, which fills star 0 and leaves star 1 at state 1. A later 45% gives (45-20-10)/10
        // = 1 step, which fills star 1.
        int temp = (destroyRate - _CurrentStar * 20 - _StarState * 10) / 10;
        for (int i = 0; i < temp; i++ )
        {
            _StarState++;
            
            if (_StarState == 2)
            {
                m_Stars[_CurrentStar].spriteName = _StarSprite[2];
                m_Stars[_CurrentStar].color = new Color(255, 224, 0, 255);

                _CurrentStar++;
                _StarState = 0;
            }            
        }

        // A pending half step shows the next star with the intermediate sprite.
        if (_StarState == 1)
        {
            m_Stars[_CurrentStar].spriteName = _StarSprite[1];
            m_Stars[_CurrentStar].color = new Color(255, 224, 0, 255);
        }

        m_Present.text = destroyRate.ToString() + "%";
    }
}
