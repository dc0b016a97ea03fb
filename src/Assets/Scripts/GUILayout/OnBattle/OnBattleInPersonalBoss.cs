/*
 * Runs the battle HUD for a personal boss fight, laid out like the copy HUD: retreat, camera reset
 * and speed buttons, a countdown from PersonalBossMission, and win/lose effect objects switched on
 * by events. setStar does not exist here, so the star fields are not updated. The unit row holds
 * only the heroes listed in GameData.Event.PersonalBoss.selectedHeros, and every refresh event
 * goes to RefreshUint with no bomb split. While isEnd is set, Update also runs a three-second
 * timer and then returns from the GUI.
 */
using UnityEngine;
using System.Collections;

public class OnBattleInPersonalBoss : GUIUnitSelectBase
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

    protected string[] _StarSprite = { "UI_wujiaoxing_kong", "UI_wujiaoxing_kong", "UI_wujiaoxing_shi" }; 
    protected int   _CurrentStar;
	protected int   _StarState;
    protected float _upTime = 0f;
    /// <summary>
    /// When true, Update adds frame time to tickTime and calls GUISystem.Return once it passes 3
    /// seconds.
    /// </summary>
    private bool isEnd = false;
    private float tickTime = 0;


    protected void Start()
    {
        m_Retreat.onClick += new OnClick(Retreat);
        m_CameraReset.onClick += new OnClick(CameraReset);
        // Plain assignment replaces any handler already on this button, unlike the += above.
        m_ChangeSpeed.onClick = new OnClick(SetGameSpeed);

        EventSystem.NotifyEvent("GUI_ONBATTLE_REFRESHUNIT", OnEvent);
        EventSystem.NotifyEvent("GUI_ONBATTLE_PLAYWINEFFECT", OnEvent);
		EventSystem.NotifyEvent("GUI_ONBATTLE_PLAYLOSEEFFECT", OnEvent);
        EventSystem.NotifyEvent("GAMELEVEL_STARTGAME", OnEvent);
        EventSystem.NotifyEvent("GAMELEVEL_STOPGAME", OnEvent);

        InitializeUints();

        setAlpha(false);
    }

    void OnDisable()
    {

    }

    protected void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_ONBATTLE_REFRESHUNIT", OnEvent);
        EventSystem.RemoveEvent("GUI_ONBATTLE_PLAYWINEFFECT", OnEvent);
		EventSystem.RemoveEvent("GUI_ONBATTLE_PLAYLOSEEFFECT", OnEvent);
        EventSystem.RemoveEvent("GAMELEVEL_STARTGAME", OnEvent);
        EventSystem.RemoveEvent("GAMELEVEL_STOPGAME", OnEvent);
    }

    protected void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_ONBATTLE_REFRESHUNIT": 
                // There is no bomb branch here, so every refresh event updates the unit row.
                RefreshUint((BaseInfo)args[0], (int)args[1]);
                break;
			case "GUI_ONBATTLE_PLAYWINEFFECT":
				// Index 0 is the win effect and index 1 the lose effect.
				m_NextMissionEffect[0].SetActive(true);
			break;
			case "GUI_ONBATTLE_PLAYLOSEEFFECT":
				m_NextMissionEffect[1].SetActive(true);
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
        int mode = MainProcedure.GetGameLevel().ChangeGameSpeed();
        m_SpeedIcon.spriteName = "UI_ICON_jiasu0" + mode.ToString();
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
        // Confirming after the battle has ended does nothing.
        if (!MainProcedure.GetGameLevel().IsGameRunning())
        {
            return;
        }

        MainProcedure.GetGameLevel().GameLose();
    }

    protected virtual void Update()
    {
		float cool = GameData.Mission.PersonalBossMission.getCoolTime();
        int min = Mathf.FloorToInt(cool / 60f);
        int seconds = Mathf.FloorToInt(cool) % 60;
        m_CountDown.text = min.ToString() + ":" + (seconds > 9 ? seconds.ToString() : "0" + seconds.ToString());
        // GUISystem.Return runs once per isEnd, because isEnd is cleared right after; tickTime is
        // not reset.
        if (isEnd)
        {
            tickTime += Time.deltaTime;
            if (tickTime > 3)
            {
                GUISystem.Return();
                isEnd = false;
            }
        }
    }

    protected void InitializeUints()
    {
        RefreshUints(0, GameData.Invade.InvadeArm);
    }

    protected override void BePressed(System.Object arg, bool isPress)
    {
        if (isPress)
        {
            Select(arg);
        }
    }

    protected override void Select(object arg)
    {
        // Takes the game level from MainProcedure, where the other two HUDs ask GameData.Copy.
        GameLevel gameLevel = MainProcedure.GetGameLevel();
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
    /// selectedHeros holds hero slot numbers. Each slot with hero info gets a new one-unit Unit in
    /// the next row slot, and AddUnit appends a slot when index reaches the count. unitList is only
    /// null-checked and then passed to the base class, so no army rows are added here.
    /// </summary>
    protected override void RefreshUints(int index, UnitList unitList)
    {
        if (unitList == null)
        {
            return;
        }

        for (int i = 0; i < GameData.Event.PersonalBoss.selectedHeros.Count; ++i)
        {
            HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(GameData.Event.PersonalBoss.selectedHeros[i]);
            if (info != null)
            {
                if (index == _UnitInfos.Count)
                {
                    AddUnit();
                }

                Unit unit = GameData.Unit.Gen(info, 1);
                _UnitInfos[index].Reset(unit, true);
                index++;
            }
        }
        base.RefreshUints(index, unitList);
    }
}
