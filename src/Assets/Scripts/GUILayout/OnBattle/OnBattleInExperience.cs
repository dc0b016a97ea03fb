/*
 * Runs the battle HUD for an experience mission: a countdown, a camera reset button and the unit
 * selection row, hidden with setAlpha until GAMELEVEL_STARTGAME. Start subscribes OnEvent to three
 * events that OnDestroy removes. For scene 0 it fills the row with four fixed army units through
 * AddArmUint; it does not call InitializeUints. Refresh events send arm type 4 to RefreshBomb and
 * everything else to RefreshUint. A pressed unit button is handed to the game level as the unit to
 * spawn.
 */
using UnityEngine;
using System.Collections;

public class OnBattleInExperience : GUIUnitSelectBase
{
    public UILabel m_CountDown;
    public UIButton m_CameraReset;
  
    protected int _CurrentStar; 
    protected int _StarState = 0;
    protected float _upTime = 0f;
    /// <summary>
    /// Next slot that AddArmUint writes; it is counted separately from the index that RefreshUints
    /// uses.
    /// </summary>
    int unitIndex = 0;
    /// <summary>
    /// Next slot in _BombInfos that AddBombUnit writes.
    /// </summary>
    int bombIndex = 0;
    protected string[] _StarSprite = { "UI_wujiaoxing_kong", "UI_wujiaoxing_kong", "UI_wujiaoxing_shi" };

    protected void Start()
    {
        m_CameraReset.onClick += new OnClick(CameraReset);
        EventSystem.NotifyEvent("GUI_ONBATTLE_REFRESHUNIT", OnEvent);

        EventSystem.NotifyEvent("GAMELEVEL_STARTGAME", OnEvent);
        EventSystem.NotifyEvent("GAMELEVEL_STOPGAME", OnEvent);

        setAlpha(false);

        int sceneID = GameData.Mission.ExperienceMission.getSceneID();
        // Only scene 0 gets preset armies; other scene IDs add no units here.
        if (sceneID == 0)
        {
            AddArmUint(4,1);
            AddArmUint(5,1);
            AddArmUint(6, 1);
            AddArmUint(7, 3);
        }
    }

    void OnDisable()
    {

    }

    protected void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_ONBATTLE_REFRESHUNIT", OnEvent);

        EventSystem.RemoveEvent("GAMELEVEL_STARTGAME", OnEvent);
        EventSystem.RemoveEvent("GAMELEVEL_STOPGAME", OnEvent);
    }

    protected void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_ONBATTLE_REFRESHUNIT":
                BaseInfo info = (BaseInfo)args[0];
                int num = (int)args[1];

                if (info.getTag() == BaseInfo.TYPE_ARM && ((ArmInfo)info).getArmType() == 4)
                {
                    RefreshBomb(info, num);
                }
                else
                {
                    RefreshUint(info, num);
                }

                break;
            case "GAMELEVEL_STARTGAME":
                setAlpha(true);
                break;
            case "GAMELEVEL_STOPGAME":
                setAlpha(false);
                break;
        }
    }

    /// <summary>
    /// Replaces the base bomb setup with an empty body.
    /// </summary>
    protected override void InitializeBomb()
    {

    }

    void NextMission(object arg)
    {
        // Advances whichever mission GameData.Mission.Now refers to, not CopyMission.
        GameData.Mission.Now.PlayNextMission();
    }

    protected virtual void Update()
    {
        // Same minutes:seconds format as the copy HUD, e.g. 65.2 shows "1:05".
        float cool = GameData.Mission.ExperienceMission.getCoolTime();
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
        if (isPress)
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
    /// Uses the copy HUD's fill order without the support hero. First come invading heroes from
    /// slots 0 to 11 that CopyMission allows, then armies with a positive count other than arm type
    /// 4 (type 3 is kept here). A slot is appended with AddUnit when index reaches the current
    /// count.
    /// </summary>
    protected override void RefreshUints(int index, UnitList unitList)
    {
        if (unitList == null)
        {
            return;
        }

        for (int i = 0; i < 12; ++i)
        {
            HeroInfo info = GameData.Unit.GetSelfHeroInfoBySlot(i);
            if (info != null && info.isInvade() && GameData.Mission.CopyMission.canInvade(info))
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

        int count = unitList.GetCount();
        for (int i = 0; i < count; ++i)
        {
            Unit unit = unitList.GetUnitByIndex(i);
            if (unit != null && unit.num > 0 && unit.info.CanInvade() && ((ArmInfo)unit.info).getArmType() != 4)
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

    /// <summary>
    /// Appends a slot, generates an army info for id and a Unit of num soldiers, and puts it in
    /// slot unitIndex.
    /// </summary>
    private void AddArmUint(int id, int num)
    {
        AddUnit();
        ArmInfo info = null;
        info = (ArmInfo)BaseInfo.Gen(BaseInfo.TYPE_ARM, id, 1);
        Unit unit = GameData.Unit.Gen(info, num);
        _UnitInfos[unitIndex].Reset(unit, false);
        unitIndex++;
    }

    /// <summary>
    /// Fills the next bomb slot with a generated unit and activates the parent of m_BombContrainer.
    /// Unlike AddArmUint it adds no slot first, so _BombInfos must already hold bombIndex + 1
    /// entries.
    /// </summary>
    private void AddBombUnit(int id, int num)
    {
        ArmInfo info = null;
        info = (ArmInfo)BaseInfo.Gen(BaseInfo.TYPE_ARM, id, 1);
        Unit unit = GameData.Unit.Gen(info, num);
        _BombInfos[bombIndex].Reset(unit);
        bombIndex++;
        m_BombContrainer.parent.gameObject.SetActive(true);
    }
}
