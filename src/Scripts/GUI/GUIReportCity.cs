/*
 * Fills a label on each enable with a localized report about a city, built from GameData.Invade
 * and the invade mission. Invade mode 0 with match state 66 or 50 picks the Report_GetCity or
 * Report_AtkCity text, and every other case uses Report_HelpCity.
 */
using UnityEngine;

public class GUIReportCity : MonoBehaviour
{
    UILabel ReportCity;

    void Start()
    {
        
    }
	
	void Update()
    {
	
	}

    void OnEnable()
    {
        // The label is looked up again on every enable, so the text always reflects the current
        // mission state.
        ReportCity = transform.Find("Label").GetComponent<UILabel>();
        string SystemInform = "";
        if (GameData.Invade.GetMatchState() == 66 && GameData.Mission.InvadeMission.GetInvadeMode() == 0)
        {
            SystemInform = Dic.get("Report_GetCity");
            SystemInform += GameData.Mission.InvadeMission.getCityName();
            ReportCity.text = SystemInform;          
        }
        else if (GameData.Invade.GetMatchState() == 50 && GameData.Mission.InvadeMission.GetInvadeMode() == 0)
        {
            SystemInform = Dic.get("Report_AtkCity");
            // The localized text must contain one '|'; the player name goes between its two parts
            // and the city name follows the second.
            string[] SystemInform2 = SystemInform.Split('|');
            SystemInform = SystemInform2[0] + GameData.Mission.InvadeMission.getPlayerName() + SystemInform2[1] + GameData.Mission.InvadeMission.getCityName();            

            ReportCity.text = SystemInform;
        }
        else
        {
            SystemInform = Dic.get("Report_HelpCity");
            string[] SystemInform2 = SystemInform.Split('|');
            SystemInform = SystemInform2[0] + GameData.Mission.InvadeMission.getHelpPlayer() + SystemInform2[1] + GameData.Mission.InvadeMission.getCityName();  

            ReportCity.text = SystemInform;
        }

    }


}
