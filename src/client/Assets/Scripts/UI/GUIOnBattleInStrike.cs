/*
 * Drives the battle HUD for a league strike attack, showing destruction stars, the percent
 * destroyed, a cooldown timer, the defender's name and the selectable units. Start subscribes to
 * four events and OnDestroy removes the same four. OnEvent then refreshes unit buttons, toggles
 * the HUD alpha or opens the score form. Update polls the destroy rate and the cool time each
 * frame. RefreshUints lists eligible heroes first and then the remaining arm units, and selecting
 * a button hands its unit to the game level to be spawned.
 */
using UnityEngine;
using System.Collections;

public class GUIOnBattleInStrike : GUIUnitSelectBase
{
	public UISprite[] m_Stars = null;
	public UILabel m_CountDown = null;
	public UILabel m_Present = null;
	public UIButton m_Retreat = null;
    public UIButton m_CameraReset = null;
	public GameObject m_ScoreForm = null;
    public UIButton m_ChangeSpeed = null;
	public UISprite m_SpeedIcon = null;
	public UILabel m_DeffencerName = null;

	/// <summary>
	/// Each star is filled in two halves: _StarState counts the halves of the star at _CurrentStar,
	/// and each 10% of destruction adds one half.
	/// </summary>
	protected int _CurrentStar = 0;
	protected int _StarState = 0;
	protected float _upTime = 0;
	protected string[] _StarSprite = new string[]{
		"UI_wujiaoxing_kong","UI_wujiaoxing_kong",
		"UI_wujiaoxing_shi"
	};

	protected void Start()
	{
		setStar ();
		m_Retreat.onClick += Retreat;
        m_CameraReset.onClick += CameraReset;
		m_ChangeSpeed.onClick = SetGameSpeed;
		EventSystem.NotifyEvent ("GUI_ONBATTLE_REFRESHUNIT", OnEvent);
		EventSystem.NotifyEvent ("GAMELEVEL_STARTGAME", OnEvent);
		EventSystem.NotifyEvent ("GAMELEVEL_STOPGAME", OnEvent);
		EventSystem.NotifyEvent ("GUI_OPEN_SCORE", OnEvent);
		InitializeUints ();
		setAlpha (false);

		m_DeffencerName.text = Dic.get ("battle_deffencer") + GameData.Invade.GetMatchName () + " Lv." + GameData.Invade.GetMatchLevel ();
	}

	void OnDisable() {
	}

	protected void OnDestroy()
	{
		EventSystem.RemoveEvent ("GUI_ONBATTLE_REFRESHUNIT", OnEvent);
		EventSystem.RemoveEvent ("GAMELEVEL_STARTGAME", OnEvent);
		EventSystem.RemoveEvent ("GAMELEVEL_STOPGAME", OnEvent);
		EventSystem.RemoveEvent ("GUI_OPEN_SCORE", OnEvent);
	}

	protected void OnEvent(string evtStr, ArrayList args)
	{
		switch (evtStr) {
		case "GUI_ONBATTLE_REFRESHUNIT":
			BaseInfo info = (BaseInfo)args[0];
			int num = (int)args[1];
			// Arm type 4 updates go to RefreshBomb, and every other unit goes to RefreshUint; args
			// carries the unit info followed by its count.
			if (info.getTag () == 1 && ((ArmInfo)info).getArmType () == 4) {		// 是炸弹 而且是补充
				RefreshBomb (info, num);
			} else {
				RefreshUint (info, num);
			}
			break;
		case "GAMELEVEL_STARTGAME":
			setAlpha (true);
			break;
		case "GAMELEVEL_STOPGAME":
			setAlpha (false);
			break;
		case "GUI_OPEN_SCORE":
			m_ScoreForm.SetActive(true);
			break;
		default:
			break;
		}
	}

    private void SetGameSpeed(System.Object arg)
    {
        int speed = MainProcedure.GetGameLevel().ChangeGameSpeed();

        // The icon name is built from the speed level that ChangeGameSpeed returns.
        m_SpeedIcon.spriteName = "UI_ICON_jiasu0" + speed;
    }

	protected void Retreat(System.Object obj)
	{
		ArrayList args = null;
		GameData.Message.OpenMessage (14, args, ConfirmRetreat);
	}
	
	protected void ConfirmRetreat()
	{
		// Ignores a confirmation that arrives after the game has stopped, so GameLose runs only
		// while the level is running.
		if (!MainProcedure.GetGameLevel ().IsGameRunning ()) {
			return;
		}
		MainProcedure.GetGameLevel ().GameLose ();
	}

	protected virtual void Update()
	{
		_upTime += Time.deltaTime;
		// setStar adds only the progress made since its last call, so calling it again with an
		// unchanged rate changes nothing.
		if (_upTime > 3.0f) {
			setStar();
		}

		float cd = GameData.Mission.LeagueStrike.getCoolTime ();
		// A cooldown of 125.7 seconds gives m = 2 and s = 5, which is shown as "2:05".
		int m = Mathf.FloorToInt (cd/60);
		int s = Mathf.FloorToInt (cd) % 60;
		m_CountDown.text = m.ToString () + ":" + (s > 9?s.ToString():"0" + s.ToString ());
	}

	protected void InitializeUints()
	{
		RefreshUints (0, GameData.Invade.InvadeArm);
	}

    protected override void BePressed(System.Object arg, bool isPress)
    {
        if (isPress)
            Select(arg);
    }
	
	/// <summary>
	/// Unselects the previous button first. A button without a unit stays selected but leaves the
	/// game level's spawn unit unchanged.
	/// </summary>
	protected override void Select(System.Object arg)
	{
		GameLevel gameLevel = GameData.Invade.GetGameLevel ();
		if (_CurrentButton != null) {
			_CurrentButton.UnSelect();
		}
		_CurrentButton = (_WarriorInfo)arg;
		_CurrentButton.Select ();
		if (_CurrentButton.unit == null) {
			return;
		}
		gameLevel.setGenUnit (_CurrentButton.unit);
	}

	protected override void RefreshUints(int index, UnitList unitList)
	{
		if (unitList == null) {
			return;
		}

		// 添加现有武将
		for (int i=0; i<12; i++) {
			HeroInfo hero = GameData.Unit.GetSelfHeroInfoBySlot(i);
			if(hero != null && hero.isInvade () && GameData.Mission.LeagueStrike.canInvade(hero)){
				// When the next slot is one past the last button, a new button is added, so
				// _UnitInfos always has enough entries.
				if (index == _UnitInfos.Count) {
					AddUnit();
				}
				Unit unit = GameData.Unit.Gen(hero,1);
				_UnitInfos[index].Reset (unit, true);
				index ++;
			}
		}

		int count = unitList.GetCount ();
		for (int i = 0; i < count; i ++) {
			Unit unit = unitList.GetUnitByIndex (i);
			// Only units with a positive count that can invade are listed, and arm types 4 and 5
			// are left out.
			if (unit != null && unit.num > 0 && unit.info.CanInvade () && ((ArmInfo)unit.info).getArmType () != 4 && ((ArmInfo)unit.info).getArmType () != 5) {
				if (index == _UnitInfos.Count) {
					AddUnit();
				}
				_UnitInfos[index].Reset (unit, false);
				index ++;
			}
		}
		// The base class receives the first unused button index.
		base.RefreshUints (index, unitList);
	}

	protected virtual void setStar()
	{
		int rate = GameData.Mission.LeagueStrike.getDestroyRate ();
		// At a rate of 35 with no progress yet, temp is 3: star 0 becomes full and star 1 gets one
		// half, which is shown with the half sprite.
		int temp = (rate - _CurrentStar*20 - _StarState*10)/10;
		for(int i = 0;i<temp;++i) {
			++ _StarState;
			if (_StarState == 2) {
				m_Stars[_CurrentStar].spriteName = _StarSprite[2];
				m_Stars[_CurrentStar].color = new Color (255f, 224f, 0f, 255f);
				++ _CurrentStar;
				_StarState = 0;
			}
		}
		if (_StarState == 1) {
			m_Stars[_CurrentStar].spriteName = _StarSprite[1];
			m_Stars[_CurrentStar].color = new Color (255f, 224f, 0f, 255f);
		}
		m_Present.text = rate.ToString() + "%";
	}
}
