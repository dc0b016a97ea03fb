/*
 * Shows the end-of-battle report screen and decides how the player leaves it. Start picks the
 * panels: copy mode shows the copy report and image, and any other mode shows the battle report.
 * The next and lucky panels are hidden in both modes. Leaving goes through ReturnReport when
 * GUI_BATTLEREPORT_END arrives, or through ReturnCopy from the copy return button.
 */
using UnityEngine;
using System.Collections;

public class GUIBattleReport : GUIBase
{
	public GameObject BattleNext;
	public GameObject BattleReport;
	public GameObject BattleLucky;
	public GameObject CopyReport;
	public GameObject CopyImage;
	
	public UIButton CopyReturn;
	
	void Start()
	{
        CopyReturn.onClick = ReturnCopy;
		
		if(GameData.Invade.battleMode == GDInvade.modeCopy)
		{
			BattleNext.SetActive(false);
			BattleLucky.SetActive(false);
			BattleReport.SetActive(false);
			
			CopyReport.SetActive(true);
			CopyImage.SetActive(true);
		}
		else
		{
			BattleNext.SetActive(false);
			BattleLucky.SetActive(false);
			BattleReport.SetActive(true);
			
			CopyReport.SetActive(false);
			CopyImage.SetActive(false);
		}
	}
	
#region Class Base Functions

    void OnEnable()
    {
        // Subscribed only while enabled; OnDisable removes the same handler, so a hidden report
        // ignores the event.
        EventSystem.NotifyEvent("GUI_BATTLEREPORT_END", OnEvent);
    }

    void OnDisable()
    {
        EventSystem.RemoveEvent("GUI_BATTLEREPORT_END", OnEvent);
    }

    void OnEvent(string evt, ArrayList arg)
    {
        switch (evt)
        {
            case "GUI_BATTLEREPORT_END":
                ReturnReport(0);
                break;
        }
    }

#endregion

#region Private Functions

    void ReturnReport(object arg)
    {
        // A won loot or revenge match switches to the lucky panel instead of leaving; every other
        // case returns to the previous screen.
        if (GameData.Invade.GetMatchState() == GDInvade.OP_LOOT_SCORE
          || GameData.Invade.GetMatchState() == GDInvade.OP_REVENGE_SCORE)
        {
            if (GameData.Mission.InvadeMission.getWin())
            {
				BattleNext.SetActive(false);
				BattleReport.SetActive(false);
				BattleLucky.SetActive(true);
            }
            else
            {
                GUISystem.Return();
            }
        }
        else
        {
            GUISystem.Return();
        }
	}
	
	void ReturnCopy(object arg)
	{
		GUISystem.Return();
	}
    #endregion
}
