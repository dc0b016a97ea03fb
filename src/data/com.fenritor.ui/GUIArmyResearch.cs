/*
 * Shows a unit research panel. It builds a two-row grid of entries from unit table records with
 * class 0 and type 2 or less, and gives any unit the player does not own yet a new level-0 record.
 * It then fills the detail labels for the selected entry. Awake builds the grid, selects the first
 * entry and subscribes to the refresh event. Each refresh rebuilds the grid and re-selects the
 * current entry. The button sends a research request for the selected unit's id.
 */
using UnityEngine;
using System.Collections;

public class GUIArmyResearch : GUIArmyBase {

    public UILabel			m_ArmyName;
	public UIButton			m_LevelUp;
	public UISprite			m_Icon;
	public UISprite			m_IconBK;
    public UILabel          m_Level;
    public UILabel          m_Attack;
    public UILabel          m_Life;
    public UILabel          m_Defence;
    public UILabel          m_Description;
	public UILabel			m_PopCost;
	public UILabel			m_TimeCost;
	public UILabel			m_ResearchPrerequisite;
	public UILabel			m_proGold;
	public UILabel			m_resSoul;
    
    /// <summary>
    /// SelectSoldier clears this when the unit is at max level, when the required player level is
    /// above the player's, or when the soul cost exceeds the player's jade. It is read only to tint
    /// the button.
    /// </summary>
    private bool            _CanLevelUp;
    
    private GUIArmyBase._SoldierInfo _CurrentSolider;
	
	public GameObject		_CampModel;

	protected override void Awake () {
		base.Awake();

        m_LevelUp.onClick = LevelUp;

        RefreshCampList();
        // At least one unit record must match, because the first entry is indexed directly.
        SelectSoldier(_CampInfos[0]);
        EventSystem.NotifyEvent("GUI_ARMY_REFRESHINFO", new EventDelegate(OnEvent));
    }

    void OnDestroy()
    {
        EventSystem.RemoveEvent("GUI_ARMY_REFRESHINFO", new EventDelegate(OnEvent));
    }

    void OnEvent(string evtStr, ArrayList args)
    {
        switch (evtStr)
        {
            case "GUI_ARMY_REFRESHINFO":
                RefreshCampList();
                // Re-selecting the same entry object refreshes the labels from the record that
                // RefreshCampList just put into it.
                SelectSoldier(_CurrentSolider);
                break;
        }
    }

    void LevelUp(object arg)
    {
		GameData.Barrack.RequestResearch( _CurrentSolider.info.id);
    }

	void RefreshCampList()
	{
		// Counts matching records and is also the index of the next entry to fill. Existing
		// entries are reused, and a new one is created only when the counter reaches the list
		// size.
		int barraceLevel = 0;
		
		for( int i=0; i<_UnitData.getRecordCount(); ++i )
		{
			DBCRecord dr = _UnitData.getRecord(i);
			
			ArmInfo arm= GameData.Unit.GetSelfArmInfo( dr.get( "id" ).intVal() );
			
			if( dr.get( "class" ).intVal() != 0 || dr.get( "type" ).intVal() > 2 )
				continue;
			
			if( barraceLevel == _CampInfos.Count  )
			{
				AddCampList();
			}
			
			if( arm == null )
			{
				// The generated level-0 record is also stored in the player's unit list, so later
				// lookups find it.
				arm = BaseInfo.Gen( BaseInfo.TYPE_ARM, dr.get( "id" ).intVal(), 0 ) as ArmInfo;
				GameData.Unit._SelfArms.push( dr.get( "id" ).intVal(), arm);
			}
			
			_CampInfos[ barraceLevel++ ].reset( arm );
		}
		
		// Fewer than 13 entries leave the panel undraggable. For example, 10 matching units fill
		// five columns and dragging is switched off.
		if( barraceLevel < 13 )
		{
			_LockCampList = true;
			m_CampContainer.GetComponent<UIDraggablePanel>().enabled = false;
		}
		else
		{
			_LockCampList = false;
			m_CampContainer.GetComponent<UIDraggablePanel>().enabled = true;
		}	
	}

    void AddCampList()
    {			
        GameObject objUI = (GameObject)Instantiate(_CampModel);
		
		objUI.SetActive(true);
	
        objUI.transform.parent = m_CampContainer;
        objUI.transform.localScale = Vector3.one;
        // Entries fill columns of two rows, 89 apart. Count 0 goes to (-248, 52), count 1 goes to
        // (-248, -52) because -1 % 2 is -1 in C#, and count 2 goes to (-159, 52).
        objUI.transform.localPosition = new Vector3(-248 + Mathf.Floor((float)_CampInfos.Count / 2) * 89, (-_CampInfos.Count % 2 * 2 + 1) * 52f, 0);

        GUIArmyBase._SoldierInfo thisSoldier = new GUIArmyBase._SoldierInfo(objUI.transform, this);
        thisSoldier.button.onClick = SelectSoldier;
        thisSoldier.button.onClickArg = thisSoldier;

        _CampInfos.Add(thisSoldier);
    }
	
	void SelectSoldier(object arg)
    {
        // The argument must be a _SoldierInfo. When its info is null, nothing below changes.
        _CurrentSolider = (GUIArmyBase._SoldierInfo)arg;

        ArmInfo info = _CurrentSolider.info;

        if (info != null)
        {
            if (info.level > 0)
            {
                m_Icon.spriteNameEx = info.GetIcon();
                m_IconBK.spriteNameEx = "UI_ICON_dikuang_xia01";
            }
            else
            {
                m_Icon.spriteNameEx = info.GetIcon() + "01";
                m_IconBK.spriteNameEx = "UI_ICON_dikuang_xia01_01";
            }

            _CanLevelUp = true;
			
            m_ArmyName.text = info.GetName();
			m_Level.text = "Lv." + info.level.ToString();
            m_Attack.text = Dic.get("army_attack") + info.getATK().ToString();
            m_Defence.text = Dic.get("army_defence") + info.getDEF().ToString();
            m_Life.text = Dic.get("army_life") + info.getHP().ToString();
            m_TimeCost.text = Dic.get("army_timecost") + info.getProduceTime().ToString() + Dic.get("army_second");
            m_PopCost.text = Dic.get("army_popcost") + info.getPopCost().ToString();
            m_Description.text = Dic.get("army_restype") + info.getDicRestrain();

            if (info.level == 0)
            {
                m_LevelUp.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("army_research");
            }
            else
            {
                m_LevelUp.transform.FindChild("Label").GetComponent<UILabel>().text = Dic.get("army_levelup");
            }

            if (info.level == info.getMaxLevel() || info.getNeedArmyLevel() > GameData.UserInfo.getInt(GDUserInfo.IDX_level))
            {
                _CanLevelUp = false;
            }

            // A required level of int.MaxValue shows the max-level text. Otherwise the requirement
            // is red when it is above the player's level and white when it is met, and [-] closes
            // the colour.
            if (info.getNeedArmyLevel() >= int.MaxValue)
            {
                m_ResearchPrerequisite.text = Dic.get("army_resmax");
            }
            else
            {
                m_ResearchPrerequisite.text = (info.getNeedArmyLevel() > GameData.UserInfo.getInt(GDUserInfo.IDX_level) ? "[FF0000]" : "[FFFFFF]") + Dic.get("army_resprp") + info.getNeedArmyLevel().ToString() + "[-]";
            }

			int gold = GameData.UserInfo.getInt(GDUserInfo.IDX_gold);
			int	soul = GameData.UserInfo.getInt(GDUserInfo.IDX_jade);
			
			// An unaffordable gold cost is only coloured red. The soul cost also clears
			// _CanLevelUp, so it must run before the tint below.
			m_proGold.text = GetCostString( info.getGoldCost(), gold, false );
			m_resSoul.text = GetCostString( info.getResSoulCost(), soul, true );

            

            if (!_CanLevelUp)
            {
                m_LevelUp.transform.FindChild("Background").GetComponent<UISprite>().color = Color.grey;
            }
            else
            {
                m_LevelUp.transform.FindChild("Background").GetComponent<UISprite>().color = Color.white;
            }
        }
    }

	/// <summary>
	/// Returns val1 as text, wrapped in red tags when it exceeds val2. For example, 500 against 300
	/// gives [FF0000]500[-]. With check set, that case also clears _CanLevelUp.
	/// </summary>
	string GetCostString( int val1, int val2, bool check )
	{			
		string str;
		
		if( val1 > val2 )
		{
			str = "[FF0000]" + val1.ToString() + "[-]";
			
			if( check)
				_CanLevelUp = false;
		}
		else
			str = val1.ToString();
		
		return str;
	}
	
	public Transform GetCampPosition( int index )
	{
		return _CampInfos[index].obj.transform;
	}
	
	public BaseInfo GetCurrentSolider()
	{
		// Stays null until Awake has selected an entry.
		if( _CurrentSolider == null ) 
			return null;
		
		return _CurrentSolider.info;	
	}
	
}
