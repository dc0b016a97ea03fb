/*
 * Lays out the end-of-battle report each time the panel is enabled. RefreshReportBack picks one of
 * five layouts from the match state, the win flag and the invade mode. ResetReport then shows the
 * matching background and places the needed sections at fixed heights through GenUIObj. OnEnable
 * then sets the win or lose banner, the destroy percentage and the rating icon.
 */
using UnityEngine;
public class GUIBatteReport : MonoBehaviour{
	
    private string[] _GainNameList = { "Fighting_End_jinqian", "Fighting_End_hunyu", "Fighting_End_gongxun", //1,2,3
                                         "Fighting_End_jingyan", "Fighting_End_zhanlidian" };//4,5
	
    /// <summary>
    /// Indexed by GetValution, so valid values are 0 to 5. The last two entries use the same
    /// sprite.
    /// </summary>
    private string[] _ValuationIconList = {"UI_jiangli_s","UI_jiangli_A","UI_jiangli_B","UI_jiangli_C","UI_jiangli_D","UI_jiangli_D",};

    private string[] _BoxIconList = { "UI_xiangzi_jin", "UI_xiangzi_yin", "UI_xiangzi_tong" };


    public GameObject ReportInfo;
    
    public GameObject ReportReturn;

    public GameObject ReportCity;
    
    public GameObject ReportItem;

    public GameObject ReportLose;
	
    public GameObject[] BackList;
    public GameObject _ReportBack;

    public Transform _ReportTitle;
    public UILabel[] _LegioGains;
    public UILabel[] _MoneyGains;
    public UISprite[] _BoxIcon;
    public UISprite _WinIcon;
    public UILabel _DestroyLabel;
    public UISprite _ValuationIcon;

    void Start()
    {

    }

    void OnDisable()
    {

    }
	
	void OnEnable()
	{
		RefreshReportBack();
		
        if(GameData.Mission.InvadeMission.getWin())
        {
            _WinIcon.spriteName = "UI_BK_shengli";
            _WinIcon.transform.localScale = new Vector3(220f, 160f, 0f);
        }
        else
        {
            _WinIcon.spriteName = "UI_BK_shibai";
            _WinIcon.transform.localScale = new Vector3(220f, 160f, 0f);		
        }
        _DestroyLabel.text = Dic.get("MSG_attack_battlelog_cuihuidu") + GameData.Mission.InvadeMission.getDestroyRate() + "%";
        // The rating value must fall within the six entries of _ValuationIconList.
        _ValuationIcon.spriteName = _ValuationIconList[GameData.Mission.InvadeMission.GetValution()];
	
	}

    void OnDestroy()
    {

    }

    void RefreshReportBack()
    {
        int nState=GameData.Invade.GetMatchState();
		switch(nState)
		{
		// Loot: a win gives layout 0 and a loss gives layout 1.
		case GDInvade.OP_LOOT_SCORE:
			{
            if (GameData.Mission.InvadeMission.getWin()) { ResetReport(0); }
            if (!GameData.Mission.InvadeMission.getWin()) { ResetReport(1); }
			
			}
			break;
        case GDInvade.OP_REVOLT_SCORE:
            {
            // Revolt: mode 0 gives layout 0 on a win, mode 2 gives layout 2 on a win, and both
            // give layout 1 on a loss. Any other mode shows no layout.
            if (GameData.Mission.InvadeMission.GetInvadeMode() == 0 && GameData.Mission.InvadeMission.getWin()) { ResetReport(0); }
            if (GameData.Mission.InvadeMission.GetInvadeMode() == 0 && !GameData.Mission.InvadeMission.getWin()) { ResetReport(1); }
            if (GameData.Mission.InvadeMission.GetInvadeMode() == 2 && GameData.Mission.InvadeMission.getWin()) { ResetReport(2); }
            if (GameData.Mission.InvadeMission.GetInvadeMode() == 2 && !GameData.Mission.InvadeMission.getWin()) { ResetReport(1); }
            }
            break;
        case GDInvade.OP_SUPPRESS_SCORE:
            {
                // Suppress: a loss gives layout 1. A win gives layout 3 in modes 0 and 1, and
                // layout 4 in mode 2.
                if (!GameData.Mission.InvadeMission.getWin()) 
                { 
                    ResetReport(1); 
                }
                else
                {
                    if (GameData.Mission.InvadeMission.GetInvadeMode() == 0 || GameData.Mission.InvadeMission.GetInvadeMode() == 1) { ResetReport(3); }
                    if (GameData.Mission.InvadeMission.GetInvadeMode() == 2) { ResetReport(4); }
                }
            }
            break;
        case GDInvade.OP_REVENGE_SCORE:
            {
                // Revenge: a loss gives layout 1. A win gives layout 3 in mode 0 and layout 4 in
                // mode 2. A win in any other mode shows nothing.
                if (!GameData.Mission.InvadeMission.getWin()) { ResetReport(1); return; }
                if (GameData.Mission.InvadeMission.GetInvadeMode() == 0) { ResetReport(3); }
                if (GameData.Mission.InvadeMission.GetInvadeMode() == 2) { ResetReport(4); }
            }
            break;
		}
    }
	
    void ResetReport(int index)
    {		
        switch(index)
        {
            // Layout 0 uses the first background, with only the info and return sections.
            case 0:
                _ReportTitle.localPosition = new Vector3(0, 88, 0);
                BackList[0].SetActive(true);
				GenUIObj(ReportInfo, 16f);
                GenUIObj(ReportReturn, -85f);
                break;
            // Layout 1 is the loss report, with a lose section between info and return on the
            // second background.
            case 1:
                _ReportTitle.localPosition = new Vector3(0, 158, 0);
                BackList[1].SetActive(true);
				GenUIObj(ReportInfo, 90f);
                GenUIObj(ReportReturn, -158.5f);
                GenUIObj(ReportLose, -39.5f);
                break;
            // Layout 2 adds an item section on the second background.
            case 2:
                _ReportTitle.localPosition = new Vector3(0, 158, 0);
                BackList[1].SetActive(true);
				GenUIObj(ReportInfo, 90f);
                GenUIObj(ReportReturn, -158.5f);
                GenUIObj(ReportItem, 5f); 
                break;
            // Layout 3 uses the third background, with a city section between info and return.
            case 3:
                _ReportTitle.localPosition = new Vector3(0, 105, 0);
                BackList[2].SetActive(true);
				GenUIObj(ReportInfo, 31.4f);
                GenUIObj(ReportReturn, -100.6f);
                GenUIObj(ReportCity, -28.4f);
                break;
            // Layout 4 is the tallest. It uses the second background with both the city and the
            // item sections.
            case 4:
                _ReportTitle.localPosition = new Vector3(0, 160, 0);
                BackList[1].SetActive(true);
				GenUIObj(ReportInfo, 95.3f);
                GenUIObj(ReportReturn, -172f);
                GenUIObj(ReportCity, 37f);
                GenUIObj(ReportItem, -12f); 
                break;
        }
    }

    /// <summary>
    /// Only switches sections on. Each one is centred on x with unit scale and placed at height Y.
    /// </summary>
    void GenUIObj(GameObject obj, float Y)
    {

        obj.SetActive(true);
        obj.transform.localPosition = new Vector3(0, Y, 0);
        obj.transform.localScale = Vector3.one;

        
    }
}
