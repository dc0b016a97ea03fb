/*
 * Keeps one on/off flag per UI feature, indexed by the integer constants below and sized by
 * Switch_Max. Initialize turns every flag on. RefreshSwitchByLevel then recomputes the flags by
 * comparing each "UI_Limit" record's level with the player's level, while Open and Close set
 * single flags. Each of those three change paths pushes "GUI_GUISWITCH_REFRESH" so listeners can
 * re-read state through CheckSwitch.
 */
using System.Collections;

public class GDGUISwitch : GDBase
{
	/// <summary>
	/// Each constant below is an index into this array. RefreshSwitchByLevel reads UI_Limit records
	/// 0 to Switch_Max-1, so a new feature needs a constant, a larger Switch_Max and a matching
	/// record.
	/// </summary>
	private bool[] _GUISwitches = new bool[Switch_Max];
	
	public const int UI_Hero = 0;
	public const int UI_Hero_Skill = 1;
	public const int UI_Hero_Train = 2;
	public const int UI_Hero_Develop = 3;
	public const int UI_Hero_Soul = 4;
	public const int UI_Hero_Tactics = 5;

	public const int UI_Combine = 6;
	public const int UI_Combine_Combine = 7;
	public const int UI_Combine_Rebuild = 8;
	public const int UI_Combine_Inherit = 9;

	public const int UI_Resource = 10;

	public const int UI_Bag_Main = 11;
	public const int UI_Bag_Hero = 12;

	public const int UI_Gacha = 13;

	public const int UI_Friend = 14;

	public const int UI_Rank = 15;

	public const int UI_Reward = 16;

	public const int UI_Mall = 17;

	public const int UI_Event = 18;

	public const int UI_Battle = 19;

	public const int UI_Army = 20;

	public const int UI_Embattle = 21;

	public const int UI_Mail = 22;

	public const int UI_Event_DailyReward = 23;
	public const int UI_Event_Shake = 24;
	public const int UI_Event_Energy = 25;
	public const int UI_Event_Turntable = 26;
	public const int UI_Event_DailyMisson = 27;
	public const int UI_Event_PersonalBoss = 28;
	public const int UI_Event_Defend = 29;
	public const int UI_Event_WorldBoss = 30;
	
	public const int UI_Battle_PVP = 31;
	public const int UI_Battle_PVE = 32;
	public const int UI_Battle_Wanted = 33;
	
	public const int UI_Main_SliderBar = 34;
	public const int UI_Rush = 35;
	
	public const int UI_League = 36;
	
	/// <summary>
	/// One past the last index, so it doubles as the array length.
	/// </summary>
	public const int Switch_Max = 37;
	
	public GDGUISwitch()
	{
		
	}
	
	public override void Initialize()
	{
		for (int i = 0; i < _GUISwitches.Length; i++)
		{
			_GUISwitches[i] = true;
		}
	}
	
	public bool CheckSwitch(int ui)
	{
		// There is no range check here, so an index outside 0..36 throws IndexOutOfRangeException.
		return _GUISwitches[ui];
	}

	public int GetNeedLevel(int ui)
	{
		// Reads the table directly and ignores the current flag.
		return DBCManager.getDBC("UI_Limit").getRecord(ui).get("level").intVal();
	}
	
	public void Open(int ui)
	{
		_GUISwitches[ui] = true;
		EventSystem.PushEvent("GUI_GUISWITCH_REFRESH");
	}
	
	public void Close(int ui)
	{
		_GUISwitches[ui] = false;
		EventSystem.PushEvent("GUI_GUISWITCH_REFRESH");
	}
	
	public void RefreshSwitchByLevel()
	{
		var vipinfo = DBCManager.getDBC("UI_Limit");
		for (int i = 0; i < Switch_Max; ++i)
		{
            // The comparison is strict. With a record level of 10, a player at level 8 gets the
            // flag off, and a player at level 10 gets it on.
            if (vipinfo.getRecord(i).get("level").intVal() > GameData.UserInfo.getInt(GDUserInfo.IDX_level))
            {
                _GUISwitches[i] = false;
            }
            else
            {
                // A notice is raised only on an off-to-on change. After Initialize every flag is
                // true, so the first refresh announces nothing.
                if (_GUISwitches[i] == false)
                {
					DBCRecord ele = DBCManager.getDBC("UI_Limit").getRecord(i);
					// Records with an empty icon unlock silently.
					if (ele.get("icon").strVal() != string.Empty)
					{
						ArrayList param = new ArrayList();
						param.Add(ele);
                        GameData.SysNotice.Push(SysNoticeInfo.TYPE.NewSystem, ele.get("icon").strVal(), param);
					}
                }
				
				_GUISwitches[i] = true;
            }
		}
		
		// Pushed once after the loop, even if no flag changed.
		EventSystem.PushEvent("GUI_GUISWITCH_REFRESH");
	}
}
